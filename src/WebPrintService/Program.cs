/*
 * Picks a mode from the command-line options. With no arguments it opens configuration; otherwise
 * each option in turn can open configuration, check for Office installs, or stop a running server.
 * Configuration and stop both reach a server over remoting on localhost under the name
 * CivWebPrint. Configuration first asks that server to show its own form and falls back to running
 * one in this process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WebPrintService
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            String[] sArgs = Environment.GetCommandLineArgs();
            // Only the executable path is present, so there are no options and the configuration
            // UI opens in its default, non-preload mode.
            if(sArgs.Length < 2)
            {
                RunConfig();
            }
            else
            {
                // Options run in the order given, so several options can each trigger their own
                // action; a failed /check exits the process before any later option runs.
                foreach(var sArg in sArgs.Skip(1))
                {
                    // The executable path (element zero, which under Mono is an absolute path
                    // starting with "/") and any argument without a leading "/" or "-" are
                    // skipped; option names compare case-insensitively.
                    if(!sArg.StartsWith("/") && !sArg.StartsWith("-")) continue;
                    // Only one leading character is dropped, so "--stop" becomes "-stop" and falls
                    // to the final branch.
                    string sOpt = sArg.Remove(0, 1);
                    if(String.Compare("preload", sOpt, true) == 0)         // 预加载
                    {
                        // FormConfig receives the preload flag through its constructor.
                        RunConfig(true);
                    }
                    else if(String.Compare("check", sOpt, true) == 0)       // 仅检查
                    {
                        RunCheck();
                    }
                    else if(String.Compare("stop", sOpt, true) == 0)
                    {
                        // The client channel is set up before the server proxy is fetched; a null
                        // proxy skips the stop call.
                        WebPrintRemoting.InitializeClient("localhost");
                        WebPrintServer server = WebPrintRemoting.GetServer("localhost", "CivWebPrint");
                        if(server != null)
                        {
                            try
                            {
                                // Any failure of the remote call is ignored, so /stop ends quietly
                                // when no server answers.
                                server.Stop();
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // Any other prefixed option, including unrecognised ones, falls back to
                        // the plain configuration UI.
                        RunConfig();
                    }
                }
                // Reached once every option has been handled.
                Application.Exit();
            }


        }

        /// <summary>
        /// 仅检查
        /// </summary>
        public static void RunCheck()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Each lookup under HKLM Classes\CLSID tests for a registered COM class; a missing
                // key exits with a code that tells which test failed: 1 under the Excel title, 2
                // under the Word title.
                using(RegistryKey rkExcel = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\CLSID\\{00024500-0000-0000-C000-000000000046}"))
                {
                    if(rkExcel == null)
                    {
                        MessageBox.Show(Properties.Resources.MissingWordOrExcel, "Microsoft Excel 检测", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        Environment.Exit(1);
                    }
                }
                using(RegistryKey rkWord = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\CLSID\\{000209FF-0000-0000-C000-000000000046}"))
                {
                    if(rkWord == null)
                    {
                        MessageBox.Show(Properties.Resources.MissingWordOrExcel, "Microsoft Word 检测", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        Environment.Exit(2);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception while opening the registry keys shows its message and exits with
                // code 3.
                MessageBox.Show(Properties.Resources.MissingWordOrExcel + "\n错误信息：" + ex.Message, "Office 检测", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                Environment.Exit(3);
            }


            // Reached only when both keys exist.
            Application.Exit();
        }

        public static void RunConfig(bool preload = false)
        {
            WebPrintRemoting.InitializeClient("localhost");
            WebPrintServer server = WebPrintRemoting.GetServer("localhost", "CivWebPrint");
            // A reachable server already owns a configuration form, so it is asked to show it and
            // this process returns without opening its own.
            if(server != null)
            {
                try
                {
                    server.ActiveConfigForm();
                    return;
                }
                catch
                {
                    // When the proxy exists but the call fails, the installed service is stopped
                    // and uninstalled before a local form opens.
                    if(WebPrintServiceTool.IsServiceExist())
                    {
                        WebPrintServiceTool.StopService();
                        WebPrintServiceTool.UninstallService();
                    }
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the message loop and blocks until the form closes.
            Application.Run(new FormConfig(preload));
        }
    }
}
