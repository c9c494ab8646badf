/*
 * Runs one background thread that drains a queue of web print requests. Each queued GET or POST
 * response is downloaded and saved as a temporary .xml file next to the assembly. The file is then
 * sent, based on its root element, either to word-processing or spreadsheet printing through COM
 * automation, or to the shell print verb. Callers enqueue with AppendWork from any thread, while
 * Start and Stop control the polling thread through stopEvent. Progress and failures are reported
 * only by raising the four static events, each null-checked before use. Printer name and mode come
 * from WebPrintServer's configuration, read again for every job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Threading;
using System.Runtime.InteropServices;
using System.Xml;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Printing;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;

namespace WebPrintService
{
    public class WebPrintWorker
    {
        /// <summary>
        /// These events are raised on the print thread, not the caller's thread; HideStateWindow
        /// receives null when no completion text should be shown.
        /// </summary>
        public static event Action<string> ShowStateWindow;
        public static event Action<string> UpdateStateWindow;
        public static event Action<string> HideStateWindow;
        public static event Action<string> ShowErrorWindow;

        // 该实现只支持一台打印机
        // 当取消 Stop 请求时，正在连接（请求）中的操作仍然会在后台继续执行完毕
        static List<WebPrintWork> pendingWorks = new List<WebPrintWork>();
        /// <summary>
        /// Set by Stop and reset by Start; Run tests it with a 1 ms wait at the top of each pass,
        /// so a job already in progress finishes before the thread exits.
        /// </summary>
        static ManualResetEvent stopEvent = new ManualResetEvent(false);
        /// <summary>
        /// Null whenever no worker thread exists; Start and Stop use it as the running flag.
        /// </summary>
        static Thread printThread = null;
        /// <summary>
        /// Written only by the print thread and read without a lock by GetCurrentWork; null between
        /// jobs and while the queue is empty.
        /// </summary>
        static WebPrintWork currentWork = null;

        #region Native
        /// <summary>
        /// Changes the system-wide default printer; PrintCmd needs it because the shell print verb
        /// sends the file to the default printer.
        /// </summary>
        [DllImport("winspool.drv")]
        public static extern bool SetDefaultPrinter(string name);
        //得到窗口隶属进程识别码
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
        #endregion

        /// <summary>
        /// With Auto, tries the Wps8, then Wps9, then Microsoft ProgID and returns the first
        /// registered one, throwing only if none is; the chain works because Type.GetTypeFromProgID
        /// returns null for an unregistered ProgID.
        /// </summary>
        public static Type GetExcelType(OfficeType type = OfficeType.Auto)
        {
            switch (type)
            {
                case OfficeType.Microsoft:
                    return Type.GetTypeFromProgID("Excel.Application");
                case OfficeType.Wps8:
                    return Type.GetTypeFromProgID("ET.Application");
                case OfficeType.Wps9:
                    return Type.GetTypeFromProgID("KET.Application");
                default:
                    Type excelType;

                    excelType = GetExcelType(OfficeType.Wps8);
                    if (excelType != null) return excelType;

                    excelType = GetExcelType(OfficeType.Wps9);
                    if (excelType != null) return excelType;

                    excelType = GetExcelType(OfficeType.Microsoft);
                    if (excelType != null) return excelType;

                    throw new Exception("没有安装 WPS 或 Office 软件。");
            }
        }

        /// <summary>
        /// Same resolution order as GetExcelType, for the word-processing ProgIDs; PrintWord calls
        /// it with Auto.
        /// </summary>
        public static Type GetWordType(OfficeType type = OfficeType.Auto)
        {
            switch (type)
            {
                case OfficeType.Microsoft:
                    return Type.GetTypeFromProgID("Word.Application");
                case OfficeType.Wps8:
                    return Type.GetTypeFromProgID("WPS.Application");
                case OfficeType.Wps9:
                    return Type.GetTypeFromProgID("KWPS.Application");
                default:
                    Type wordType;

                    wordType = GetWordType(OfficeType.Wps8);
                    if (wordType != null) return wordType;

                    wordType = GetWordType(OfficeType.Wps9);
                    if (wordType != null) return wordType;

                    wordType = GetWordType(OfficeType.Microsoft);
                    if (wordType != null) return wordType;

                    throw new Exception("请在电脑上安装 Office 或者 WPS 软件。");
            }
        }

        /// <summary>
        /// Returns the executing assembly's folder with a trailing backslash, not the system temp
        /// folder; CodeBase is a file URI, so Uri.LocalPath turns it into a plain path.
        /// </summary>
        static string GetTempPath()
        {
            string dllPath = Assembly.GetExecutingAssembly().CodeBase;
            return Path.GetDirectoryName(new Uri(dllPath).LocalPath) + "\\";
        }

        /// <summary>
        /// Does nothing if a thread already exists; the event is reset first so that an earlier
        /// Stop does not make the new loop exit at once.
        /// </summary>
        public static void Start()
        {
            if (printThread != null) return;

            stopEvent.Reset();
            printThread = new Thread(Run);
            printThread.Start();
        }

        /// <summary>
        /// Blocks the caller until Run sees the event, which can include finishing a download and a
        /// print that PrintCmd may wait on for up to two minutes.
        /// </summary>
        public static void Stop()
        {
            if (printThread == null) return;

            stopEvent.Set();
            printThread.Join();
            printThread = null;
        }

        // 追加一个任务到打印队列
        public static void AppendWork(string method, string url, byte[] postData)
        {
            // The list itself is the lock shared with Run and GetPendingWorks; jobs are added at
            // the end and taken from index 0, so they run first in, first out.
            lock (pendingWorks)
            {
                pendingWorks.Add(new WebPrintWork(method, url, postData));
            }
        }

        public static WebPrintWork GetCurrentWork()
        {
            return currentWork;
        }

        public static WebPrintWork[] GetPendingWorks()
        {
            lock (pendingWorks)
            {
                // Returns a copy, so callers can enumerate it while the worker keeps adding and
                // removing entries.
                return pendingWorks.ToArray();
            }
        }

        /// <summary>
        /// Each pass takes the oldest job under the lock, downloads it, writes it to a temp file,
        /// prints it by root element and deletes the file; on an empty queue, continue goes
        /// straight back to the 1 ms wait, so an idle thread polls with no longer sleep.
        /// </summary>
        static void Run(Object state)
        {
            // 开始轮询
            while (!stopEvent.WaitOne(1))
            {
                // Cleared at the top of each pass so GetCurrentWork reports null while idle.
                currentWork = null;

                // 依次读取打印任务
                lock (pendingWorks)
                {
                    if (pendingWorks.Count < 1)
                    {
                        continue;
                    }
                    currentWork = pendingWorks[0];
                    pendingWorks.RemoveAt(0);
                }
                if (ShowStateWindow != null) ShowStateWindow("正在请求...");

                // 构建一个请求票据
                WebClient webClient = new WebClient();
                // Fetched per job, so a changed printer or mode takes effect from the next job.
                WebPrintConfig config = WebPrintServer.Instance.GetConfig();
                // 下载 xml
                byte[] bytes = null;
                try
                {
                    // A method other than GET or POST leaves bytes null; fs.Write then throws and
                    // the job is reported through the print-failure branch.
                    switch (currentWork.Method.ToUpper())
                    {
                        case "GET":
                            bytes = webClient.DownloadData(currentWork.Url);
                            break;
                        case "POST":
                            bytes = webClient.UploadData(currentWork.Url, "POST", currentWork.PostData);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (HideStateWindow != null) HideStateWindow(null);
                    if (ShowErrorWindow != null) ShowErrorWindow("请求失败：" + currentWork.Method.ToUpper() + " - " + currentWork.Url + "。错误信息：" + ex.Message);
                    // A failed request skips the job; no temp file exists yet, so nothing needs
                    // deleting.
                    continue;
                }
                // Yields "<assembly folder>\<guid>.xml"; the GUID text has no extension, so
                // ChangeExtension simply appends .xml.
                string filePath = Path.ChangeExtension(GetTempPath() + Guid.NewGuid(), ".xml");
                try
                {
                    // 保存到临时文件中
                    using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        fs.Write(bytes, 0, bytes.Length);
                    }
                    // 读取Xml头以便判断文件类型
                    XmlDocument doc = new XmlDocument();
                    // With a null resolver the parser does not fetch external DTDs or entities
                    // referenced by the downloaded XML.
                    doc.XmlResolver = null;
                    doc.Load(filePath);
                    bool bSuccess = true;
                    // Only the root's local name is compared, lower-cased, so namespace prefixes
                    // do not matter; any other root prints nothing, leaves bSuccess true and still
                    // ends with the completion message.
                    switch (doc.DocumentElement.LocalName.ToLower())
                    {
                        case "worddocument":
                            if (config.CompatibleMode)
                            {
                                // 兼容模式
                                // 重命名为.doc
                                if (UpdateStateWindow != null) UpdateStateWindow("正在打印, 请稍候...");
                                // The rename lets the shell choose the handler by extension;
                                // filePath is reassigned so the final delete removes the renamed
                                // file. PrintCmd gets false here, so this path prints directly
                                // even when ManualPrint is set.
                                string doc_path = Path.ChangeExtension(filePath, ".doc");
                                File.Move(filePath, doc_path);
                                filePath = doc_path;
                                PrintCmd(filePath, config.PrinterName, false);
                            }
                            else
                            {
                                // 非兼容模式
                                // 手动打印或是自动打印
                                if (config.ManualPrint)
                                {
                                    if (UpdateStateWindow != null) UpdateStateWindow("正在生成预览...");
                                }
                                else
                                {
                                    if (UpdateStateWindow != null) UpdateStateWindow("正在打印, 请稍候...");
                                }
                                // bSuccess changes only in the non-compatible branches; PrintCmd
                                // reports its own errors and returns nothing.
                                bSuccess = PrintWord(filePath, config.PrinterName, config.ManualPrint);
                            }
                            break;
                        case "workbook":
                            // 是否兼容模式？
                            if (config.CompatibleMode)
                            {
                                // 兼容模式
                                // 重命名为.xls
                                if (UpdateStateWindow != null) UpdateStateWindow("正在打印, 请稍候...");
                                // Same rename as the worddocument case, using .xls.
                                string doc_path = Path.ChangeExtension(filePath, ".xls");
                                File.Move(filePath, doc_path);
                                filePath = doc_path;
                                PrintCmd(filePath, config.PrinterName, false);
                            }
                            else
                            {
                                // 非兼容模式
                                // 手动打印或是自动打印
                                if (config.ManualPrint)
                                {
                                    if (UpdateStateWindow != null) UpdateStateWindow("正在生成预览...");
                                }
                                else
                                {
                                    if (UpdateStateWindow != null) UpdateStateWindow("正在打印, 请稍候...");
                                }
                                // ManualPrint is not passed, so spreadsheets are printed directly
                                // in either mode, unlike PrintWord.
                                bSuccess = PrintExcel(filePath, config.PrinterName);
                            }
                            break;
                    }
                    // No completion text on failure or in manual mode, where only a preview may
                    // have been opened.
                    if (!bSuccess || config.ManualPrint)
                    {
                        if (HideStateWindow != null) HideStateWindow(null);
                    }
                    else
                    {
                        if (HideStateWindow != null) HideStateWindow("打印完毕");
                    }
                }
                catch (Exception ex)
                {
                    if (HideStateWindow != null) HideStateWindow(null);
                    if (ShowErrorWindow != null) ShowErrorWindow("打印失败：" + currentWork.Method.ToUpper() + " - " + currentWork.Url + "。错误信息：" + ex.Message);
                }
                // Reached after both success and print failure; delete errors are ignored so a
                // locked or missing file never stops the loop.
                try
                {
                    // 删除临时文件
                    File.Delete(filePath);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Late-bound through dynamic, so the same calls work against whichever ProgID GetWordType
        /// found. Returns false after reporting the error and quitting; in preview mode the
        /// application is left running and visible for the user.
        /// </summary>
        static bool PrintWord(string filePath, string printerName, bool printPreview)
        {
            // 使用 Word 打印
            dynamic wordApp = null;
            try
            {
                wordApp = Activator.CreateInstance(GetWordType());
                // 0 disables alert dialogs that would otherwise block a hidden instance.
                wordApp.DisplayAlerts = 0;
                if (printPreview)
                {
                    // 先复制一份文件，然后打开副本进行预览
                    string dst = Path.Combine(Path.GetTempPath(), Path.GetFileName(filePath));
                    File.Copy(filePath, dst);
                    dynamic doc = wordApp.Documents.Open(dst);
                    string strOldPrinter = wordApp.ActivePrinter;
                    wordApp.ActivePrinter = printerName;
                    wordApp.PrintPreview = true;
                    wordApp.Visible = true;
                    wordApp.Activate();
                }
                else
                {
                    // 直接打印
                    dynamic doc = wordApp.Documents.Open(filePath);
                    // 设置打印机，必要非常重要
                    // 否则，当访问 Drop 任务时，使用打印机打印，再设置 DefaultPrinter 时，会失败
                    string strOldPrinter = wordApp.ActivePrinter;
                    wordApp.ActivePrinter = printerName;
                    // The first argument is Background, so false makes the call return only after
                    // the job is spooled, before the printer is restored and the document closed.
                    wordApp.ActiveWindow.PrintOut(false, false);
                    // 恢复原来的输出打印机
                    // 否则会影响其它正常打印
                    wordApp.ActivePrinter = strOldPrinter;
                    doc.Close(0); // 关闭文档，不保存更改
                    wordApp.Quit();
                }
                return true;
            }
            catch (Exception ex)
            {
                if (ShowErrorWindow != null) ShowErrorWindow(ex.Message);
                // Quit(0) discards changes; if creation itself failed, wordApp is still null and
                // nothing is closed.
                if (wordApp != null) wordApp.Quit(0); // 关闭 Word，不保存更改
                return false;
            }
        }

        /// <summary>
        /// Uses the early-bound ApplicationClass rather than GetExcelType, and records the launch
        /// window so ForceQuitExcel can find the process it started.
        /// </summary>
        static bool PrintExcel(string filePath, string printerName)
        {
            // 使用 Excel 打印
            try
            {
                // start and end bracket the COM server launch; ForceQuitExcel kills an excel
                // process whose StartTime falls between them.
                DateTime start = DateTime.Now;
                Microsoft.Office.Interop.Excel._Application excelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
                DateTime end = DateTime.Now;
                // 打开
                excelApp.Visible = false;
                excelApp.DisplayAlerts = false;
                Microsoft.Office.Interop.Excel._Workbook excelWorkbook = excelApp.Workbooks.Open(filePath,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                bool bSuccess = true;
                try
                {
                    // 打印
                    excelWorkbook.PrintOut(Type.Missing, Type.Missing, Type.Missing, Type.Missing, printerName, Type.Missing, Type.Missing, Type.Missing);
                }
                catch (Exception ex)
                {
                    if (ShowErrorWindow != null) ShowErrorWindow(ex.Message);
                    bSuccess = false;
                }
                // 关闭
                excelWorkbook.Close(false, Type.Missing, Type.Missing);
                excelApp.Quit();
                // 释放
                excelWorkbook = null;
                excelApp = null;
                // 根据起始时间和结束时间强制杀死 Excel 进程
                ForceQuitExcel(start, end);
                return bSuccess;
            }
            catch (Exception ex)
            {
                // Errors from creating the application or opening the workbook land here; they are
                // logged through WebPrintServer as well as shown.
                WebPrintServer.WriteError("文件打印异常：" + filePath + "，打印机：" + printerName + "，异常信息：" + ex.Message);
                if (ShowErrorWindow != null) ShowErrorWindow(ex.Message);
                return false;
            }
        }

        static void ForceQuitExcel(DateTime start, DateTime end)
        {
            // 根据起始时间和结束时间强制杀死一个 Excel 进程
            try
            {
                Process[] arrayProcess = Process.GetProcesses();
                for (int i = 0; i < arrayProcess.Length; i++)
                {
                    Process excel = arrayProcess[i];
                    // A process qualifies only if named excel and started within [start, end]
                    // inclusive; reading StartTime can throw for an inaccessible process, and the
                    // outer catch then ends the scan silently.
                    if (excel.ProcessName.ToLower() != "excel" || excel.StartTime < start || excel.StartTime > end)
                    {
                        continue;
                    }
                    if (excel.ProcessName.ToLower() == "excel")
                    {
                        excel.Kill(); // 强制杀掉进程
                        // Stops at the first match, so at most one process is killed even if
                        // several started in the window.
                        break;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Takes the process id from the application's window handle, quits, then kills that
        /// process; a zero id skips the kill.
        /// </summary>
        static void ForceQuitExcel(_Application excelApp)
        {
            // 强制杀死 Excel 进程
            try
            {
                int processID;
                GetWindowThreadProcessId((IntPtr)excelApp.Hwnd, out processID);
                excelApp.Quit();
                if (processID > 0)
                {
                    Process excel = Process.GetProcessById(processID);
                    excel.Kill();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Switches the default printer to printerName, opens the file through the shell (with the
        /// print verb unless manualPrint), then restores the previous default.
        /// </summary>
        static void PrintCmd(string filePath, string printerName, bool manualPrint)
        {
            PrintDocument printDoc = new PrintDocument();
            // A new PrintDocument starts on the current default printer, so this captures the name
            // to restore afterwards.
            string defaultPrinterName = printDoc.PrinterSettings.PrinterName;

            SetDefaultPrinter(printerName);
            ProcessStartInfo info = new ProcessStartInfo(filePath);
            if (!manualPrint)
            {
                info.Verb = "print";
            }
            try
            {
                using (Process p = Process.Start(info))
                {
                    if (!manualPrint && p != null)
                    {
                        // Waits up to 120000 ms (two minutes) for the handler to finish, then
                        // kills it; p is null when the shell starts no new process, which skips
                        // the wait.
                        if (!p.WaitForExit(120000)) p.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                // Reported but not rethrown, so the default printer is still restored below and
                // Run treats the job as succeeded.
                WebPrintServer.Instance.ReportError("打开失败：" + filePath + "。错误信息：" + ex.Message);
            }
            SetDefaultPrinter(defaultPrinterName);
        }
    }
}
