using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace WebPrintService.Tests
{
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    [Collection("server")]
    public class ServerTests
    {
        private readonly ServerFixture fixture;

        public ServerTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void PreloadStartsHiddenAndASecondStartBringsTheWindowForward()
        {
            Assert.False(fixture.OnUiThread(() => fixture.Form.Visible));

            using (Process second = ProgramTests.Start(""))
            {
                Assert.True(second.WaitForExit(30000), "the second start did not exit");
                Assert.Equal(0, second.ExitCode);
            }
            ServerFixture.WaitFor(() => fixture.OnUiThread(() => fixture.Form.Visible), "the window to show");
        }

        [Fact]
        public void SettingsSavedThroughTheWindowComeBackFromTheFile()
        {
            fixture.Server.ActiveConfigForm();
            ServerFixture.WaitFor(() => fixture.OnUiThread(() => fixture.Form.Visible), "the window to show");
            fixture.OnUiThread(() =>
            {
                fixture.Form.checkBoxRunWhenStart.Checked = true;
                fixture.Form.textBoxOfficeTemplateUrl.Text = "http://localhost/template/";
                fixture.Form.numericUpDownTimeout.Value = 45;
                fixture.Form.comboBoxPrinterName.Text = "Printer 2";
                fixture.Form.buttonSave.PerformClick();
                return 0;
            });
            Assert.False(fixture.OnUiThread(() => fixture.Form.Visible));

            WebPrintConfig saved = WebPrintConfig.Load(null);
            Assert.Equal("http://localhost/template/", saved.OfficeTemplateUrl);
            Assert.Equal(45, saved.Timeout);
            Assert.Equal("Printer 2", saved.PrinterName);
            Assert.Equal(10206, saved.Port);
            Assert.True(saved.RunWhenStart);
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
            {
                Assert.EndsWith("WebPrintService.exe\" /preload", (string)run.GetValue("WebPrintService"));
                run.DeleteValue("WebPrintService");
            }
        }

        [Fact]
        public void APostedWorkbookIsPrintedByExcelOnTheConfiguredPrinter()
        {
            using (var documents = new DocumentServer())
            {
                // A worker started again after a stop still prints.
                WebPrintWorker.Stop();
                WebPrintWorker.Start();
                fixture.TakeEvents();
                fixture.Server.AppendWork("POST", documents.Url + "book.xml", Encoding.UTF8.GetBytes("id=7"));

                ServerFixture.WaitFor(() => fixture.Events.Contains("Hide:打印完毕"), "the print to finish");
                Assert.Equal(new[] { "Show:正在请求...", "Update:正在打印, 请稍候...", "Hide:打印完毕" }, fixture.TakeEvents());
                Assert.Equal(new[] { "POST /book.xml id=7" }, documents.Requests);
                Assert.Contains(".xml on " + fixture.Server.GetConfig().PrinterName, fixture.Output.ToString());
            }
        }

        [Fact]
        public void AFailedRequestShowsTheErrorAndHidesTheOverlay()
        {
            fixture.TakeEvents();
            fixture.Server.AppendWork("GET", "http://127.0.0.1:1/book.xml", null);

            ServerFixture.WaitFor(() => fixture.Events.Any(e => e.StartsWith("Error:")), "the error");
            string[] events = fixture.TakeEvents();
            Assert.Equal(new[] { "Show:正在请求...", "Hide:" }, events.Take(2));
            Assert.StartsWith("Error:请求失败：GET - http://127.0.0.1:1/book.xml。错误信息：", events[2]);
            fixture.CloseMessageBoxes();

            // A reply that is not XML fails the same way, and its temporary file is removed.
            using (var documents = new DocumentServer())
            {
                string folder = Path.GetDirectoryName(typeof(FormConfig).Assembly.Location);
                int files = Directory.GetFiles(folder).Length;
                fixture.Server.AppendWork("GET", documents.Url + "page.txt", null);

                ServerFixture.WaitFor(() => fixture.Events.Any(e => e.StartsWith("Error:")), "the error");
                events = fixture.TakeEvents();
                Assert.Equal(new[] { "Show:正在请求...", "Hide:" }, events.Take(2));
                Assert.StartsWith("Error:打印失败：GET - " + documents.Url + "page.txt。错误信息：", events[2]);
                Assert.Equal(files, Directory.GetFiles(folder).Length);
                fixture.CloseMessageBoxes();
            }
        }

        [Fact]
        public void AWordDocumentWithoutWordEndsInTheErrorWindow()
        {
            using (var documents = new DocumentServer())
            {
                fixture.TakeEvents();
                fixture.Server.AppendWork("GET", documents.Url + "word.xml", null);

                ServerFixture.WaitFor(() => fixture.Events.Any(e => e.StartsWith("Hide:")), "the overlay to hide");
                Assert.Equal(new[] { "Show:正在请求...", "Update:正在打印, 请稍候..." }, fixture.Events.Take(2));
                Assert.StartsWith("Error:", fixture.Events[2]);
                Assert.Equal("Hide:", fixture.Events[3]);
                fixture.CloseMessageBoxes();
            }
        }

        [Fact]
        public void CallersSeeTheCurrentAndPendingWorksThroughRemoting()
        {
            using (var documents = new DocumentServer())
            {
                fixture.TakeEvents();
                fixture.Server.AppendWork("GET", documents.Url + "held/first.xml", null);
                fixture.Server.AppendWork("GET", documents.Url + "second.xml", null);

                ServerFixture.WaitFor(() => fixture.Server.GetCurrentWork() != null, "the first work to start");
                Assert.Equal(documents.Url + "held/first.xml", fixture.Server.GetCurrentWork().Url);
                Assert.Equal(new[] { "GET " + documents.Url + "second.xml" }, fixture.Server.GetPendingWorks().Select(w => w.Method + " " + w.Url));

                documents.Release();
                ServerFixture.WaitFor(() => fixture.Events.Count(e => e == "Hide:打印完毕") == 2, "both works to print");
                Assert.Empty(fixture.Server.GetPendingWorks());
            }
        }
    }
}
