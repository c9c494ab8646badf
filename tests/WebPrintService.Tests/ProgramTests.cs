using System.Diagnostics;
using System.IO;
using Xunit;

namespace WebPrintService.Tests
{
    /// <summary>The program's switches, each run as a process of its own, as a user starts it.</summary>
    public class ProgramTests
    {
        public static Process Start(string switches, string registryPath = null)
        {
            var info = new ProcessStartInfo("mono", "\"" + typeof(FormConfig).Assembly.Location + "\" " + switches);
            info.UseShellExecute = false;
            if (registryPath != null) info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registryPath;
            return Process.Start(info);
        }

        [Fact]
        public void StopEndsTheRunningServer()
        {
            using (Process server = Start("/preload"))
            {
                WebPrintRemoting.InitializeClient("localhost");
                ServerFixture.WaitFor(() => WebPrintRemoting.GetServer("localhost", "CivWebPrint") != null, "the server to start");
                using (Process stop = Start("/stop"))
                {
                    Assert.True(stop.WaitForExit(30000));
                }
                Assert.True(server.WaitForExit(30000), "the server did not exit");
            }
        }

        [Fact]
        public void CheckExitsZeroWhenExcelAndWordAreRegistered()
        {
            string registry = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string clsid = Path.Combine(registry, "LocalMachine", "software", "classes", "clsid");
            Directory.CreateDirectory(Path.Combine(clsid, "{00024500-0000-0000-c000-000000000046}"));
            Directory.CreateDirectory(Path.Combine(clsid, "{000209ff-0000-0000-c000-000000000046}"));
            try
            {
                using (Process check = Start("/check", registry))
                {
                    Assert.True(check.WaitForExit(30000));
                    Assert.Equal(0, check.ExitCode);
                }
            }
            finally
            {
                Directory.Delete(registry, true);
            }
        }
    }
}
