using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebPrintService.Tests
{
    /// <summary>
    /// The program as it runs after a /preload start: FormConfig on its own UI thread, reached by
    /// the tests over Remoting; what the print worker reports and what goes to the console are kept.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly FormConfig Form;
        public readonly WebPrintServer Server;
        public readonly List<string> Events = new List<string>();
        public readonly StringBuilder Output = new StringBuilder();
        private readonly ManualResetEvent closed = new ManualResetEvent(false);

        public ServerFixture()
        {
            new WebPrintConfig { Port = 10206, PrinterName = "TestPrinter", NotifyIcon = false, RunWhenStart = false }.Save(null);
            Console.SetOut(TextWriter.Synchronized(new StringWriter(Output)));
            WebPrintWorker.ShowStateWindow += text => Log("Show:" + text);
            WebPrintWorker.UpdateStateWindow += text => Log("Update:" + text);
            WebPrintWorker.HideStateWindow += text => Log("Hide:" + text);
            WebPrintWorker.ShowErrorWindow += text => Log("Error:" + text);

            FormConfig form = null;
            var created = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                form = new FormConfig(true);
                form.FormClosed += (s, e) => closed.Set();
                created.Set();
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            created.WaitOne();
            Form = form;
            Server = WebPrintRemoting.GetServer("localhost", "CivWebPrint");
        }

        void Log(string entry)
        {
            lock (Events) Events.Add(entry);
        }

        public string[] TakeEvents()
        {
            lock (Events)
            {
                string[] taken = Events.ToArray();
                Events.Clear();
                return taken;
            }
        }

        public T OnUiThread<T>(Func<T> func) => (T)Form.Invoke(func);

        /// <summary>Closes the error boxes FormConfig opened, as a user would.</summary>
        public void CloseMessageBoxes() => OnUiThread(() =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !(f is FormConfig || f is FormPrinting)).ToList())
                box.Close();
            return 0;
        });

        public static void WaitFor(Func<bool> condition, string what)
        {
            DateTime until = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < until, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            CloseMessageBoxes();
            Server.Stop();
            closed.WaitOne(TimeSpan.FromSeconds(30));
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebPrintService.xml"));
        }
    }

    /// <summary>
    /// A loopback web server: answers each path with the document of that name (plain text for
    /// ".txt"), records what it was sent, and holds "/held/" requests until Release.
    /// </summary>
    public class DocumentServer : IDisposable
    {
        public const string Workbook = "<?xml version=\"1.0\"?><Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet/></Workbook>";
        public const string WordDocument = "<?xml version=\"1.0\"?><w:wordDocument xmlns:w=\"http://schemas.microsoft.com/office/word/2003/wordml\"/>";
        public readonly string Url;
        public readonly List<string> Requests = new List<string>();
        private readonly HttpListener listener = new HttpListener();
        private readonly ManualResetEvent release = new ManualResetEvent(false);

        public DocumentServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);
                if (context.Request.Url.AbsolutePath.StartsWith("/held/")) release.WaitOne();
                string path = context.Request.Url.AbsolutePath;
                byte[] bytes = Encoding.UTF8.GetBytes(path.EndsWith(".txt") ? "Not XML" : path.EndsWith("word.xml") ? WordDocument : Workbook);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Release() => release.Set();

        public void Dispose()
        {
            release.Set();
            listener.Close();
        }
    }
}
