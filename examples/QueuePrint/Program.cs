using System;
using System.IO;
using WebPrintService;

namespace QueuePrint
{
    /// <summary>
    /// 示例：经 Remoting 向正在运行的打印服务提交一个打印任务。
    /// 用法：QueuePrint.exe url [file]；给出 file 时以 POST 提交，文件内容作为请求体，否则以 GET 提交。
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("用法：QueuePrint.exe url [file]");
                return 1;
            }
            WebPrintRemoting.InitializeClient("localhost");
            WebPrintServer server = WebPrintRemoting.GetServer("localhost", "CivWebPrint");
            if (server == null)
            {
                Console.WriteLine("打印服务没有运行。");
                return 2;
            }
            if (args.Length > 1)
                server.AppendWork("POST", args[0], File.ReadAllBytes(args[1]));
            else
                server.AppendWork("GET", args[0], null);

            WebPrintWork current = server.GetCurrentWork();
            Console.WriteLine("当前任务：{0}", current == null ? "无" : current.Method + " " + current.Url);
            foreach (WebPrintWork work in server.GetPendingWorks())
            {
                Console.WriteLine("等待任务：{0} {1}", work.Method, work.Url);
            }
            return 0;
        }
    }
}
