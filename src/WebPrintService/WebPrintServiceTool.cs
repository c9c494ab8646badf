using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace WebPrintService
{
    /// <summary>
    /// 本程序的 Windows 服务（WebPrintService）：查找、停止和删除。
    /// </summary>
    public static class WebPrintServiceTool
    {
        public const string ServiceName = "WebPrintService";

        public static bool IsServiceExist()
        {
            return ServiceController.GetServices().Any(s => string.Equals(s.ServiceName, ServiceName, StringComparison.OrdinalIgnoreCase));
        }

        public static void StopService()
        {
            using (ServiceController service = new ServiceController(ServiceName))
            {
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                }
            }
        }

        public static void UninstallService()
        {
            ProcessStartInfo info = new ProcessStartInfo("sc", "delete " + ServiceName);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process p = Process.Start(info))
            {
                p.WaitForExit();
            }
        }
    }
}
