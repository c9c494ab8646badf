/*
 * Remoted service object that callers reach through the channels WebPrintRemoting registers. It
 * forwards work requests and queries to WebPrintWorker, exposes the loaded config, and raises
 * events that the hosting code can handle. Its static Write* helpers print colour-coded console
 * lines and are also called directly, as WebPrintRemoting does for channel status.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Xml.Serialization;

namespace WebPrintService
{
    public class WebPrintServer : MarshalByRefObject
    {
        /// <summary>
        /// Set by the most recent constructor run and cleared by the finalizer.
        /// </summary>
        public static WebPrintServer Instance = null;
        public static bool WriteLog { get; set; } = false;
        public bool ManualStart { get; set; } = false;

        private WebPrintConfig config;
        
        /// <summary>
        /// Config is read once from the default path, so later edits to the file are not seen here.
        /// The timer calls TestAlive immediately and then every 5 seconds.
        /// </summary>
        public WebPrintServer()
        {
            config = WebPrintConfig.Load(null);
            Instance = this;
            this.timerTestAlive = new Timer(new TimerCallback(this.timer_TestAlive), null, 0, 5000);
        }

        ~WebPrintServer()
        {
            Instance = null;
        }

        /// <summary>
        /// Returns true with no other work; GetServer relies on a successful remote call to it to
        /// prove the connection.
        /// </summary>
        public bool TestAlive()
        {
            return true;
        }

        /// <summary>
        /// Raised on the calling thread; with no subscriber, ActiveConfigForm and Stop do nothing.
        /// </summary>
        public event Action ShowMainForm;
        public void ActiveConfigForm() => ShowMainForm?.Invoke();

        public event Action NeedStop;
        public void Stop() => NeedStop?.Invoke();

        /// <summary>
        /// Holding the timer in a field keeps it referenced; a System.Threading.Timer with no
        /// remaining reference can be collected and stop firing.
        /// </summary>
        private System.Threading.Timer timerTestAlive = null;

        private void timer_TestAlive(object state)
        {
            this.TestAlive();
        }

        public WebPrintConfig GetConfig() => config;
        
        public WebPrintWork GetCurrentWork()
        {
            return WebPrintWorker.GetCurrentWork();
        }

        public WebPrintWork[] GetPendingWorks()
        {
            return WebPrintWorker.GetPendingWorks();
        }

        public void AppendWork(string method, string url, byte[] postData)
        {
            WebPrintWorker.AppendWork(method, url, postData);
        }

        public void ReportError(string message)
        {
            WriteError(message);
        }

        public void ReportStatus(string message)
        {
            WriteStatus(message);
        }

        public static void WriteError(string message)
        {
            // Locking Console.Out keeps the colour change, write and reset together when several
            // threads log at once.
            lock (Console.Out)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("[{0}] 错误：{1}", DateTime.Now, message);
                Console.ResetColor();
            }
        }

        public static void WriteRequest(string message)
        {
            // Requests and responses are printed only when WriteLog is on, whereas errors, aborts,
            // notices and status lines always are.
            if (!WriteLog) return;
            lock (Console.Out)
            {
                Console.ForegroundColor = ConsoleColor.Gray;
                Console.WriteLine("[{0}] 请求：{1}", DateTime.Now, message);
                Console.ResetColor();
            }
        }

        public static void WriteAbort(string message)
        {
            lock (Console.Out)
            {
                Console.ForegroundColor = ConsoleColor.DarkRed;
                Console.WriteLine("[{0}] 失败：{1}", DateTime.Now, message);
                Console.ResetColor();
            }
        }

        public static void WriteResponse(string message)
        {
            if (!WriteLog) return;
            lock (Console.Out)
            {
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("[{0}] 响应：{1}", DateTime.Now, message);
                Console.ResetColor();
            }
        }

        /// <summary>
        /// Notices and status lines carry no timestamp, unlike the other helpers.
        /// </summary>
        public static void WriteNotice(string message)
        {
            lock (Console.Out)
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine(message);
                Console.ResetColor();
            }
        }

        public static void WriteStatus(string message)
        {
            lock (Console.Out)
            {
                Console.ForegroundColor = ConsoleColor.DarkGreen;
                Console.WriteLine(message);
                Console.ResetColor();
            }
        }

        /// <summary>
        /// A null lease means the remoted singleton is never released by lease expiry, so the same
        /// instance keeps serving calls.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
