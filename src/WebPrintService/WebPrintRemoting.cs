/*
 * Sets up .NET Remoting for the print service on both sides. The server constructor registers TCP,
 * HTTP and IPC channels, each in its own try so a failure is only logged, and then publishes a
 * single WebPrintServer at the URI "Server"; EndServer tears those channels down. On the client
 * side, InitializeClient picks IPC for a local host or TCP otherwise and records the choice in the
 * static protocol field. GetServer needs that field set, and UninitializeClient clears it. All
 * channels use binary formatters with TypeFilterLevel.Low.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Net;
using System.Threading;

namespace WebPrintService
{
    public class WebPrintRemoting
    {
        /// <summary>
        /// Server-side channels, null until registered and again after EndServer.
        /// </summary>
        private TcpChannel m_TcpChannel;
        private HttpChannel m_HttpChannel;
        private IpcChannel m_IpcChannel;
        /// <summary>
        /// Client channels shared by the whole process; InitializeClient sets at most one of them,
        /// matching protocol.
        /// </summary>
        private static TcpChannel clientTcpChannel;
        private static IpcChannel clientIpcChannel;

        //端口号
        public WebPrintRemoting(int port)
        {
            // With port 10006, TCP listens on 10006 and HTTP on 10007; a zero or negative port
            // skips both, and only IPC is attempted.
            if (port > 0)
            {
                //注册服务器端TCP信道
                try
                {
                    BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                    serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
                    IDictionary hsTable = new Hashtable();
                    hsTable["name"] = "server";
                    hsTable["port"] = port;
                    this.m_TcpChannel = new TcpChannel(hsTable,
                        new BinaryClientFormatterSinkProvider(),
                        serverProvider
                    );
                    // Building or registering the channel can throw; the catch logs it, and the
                    // HTTP and IPC channels are still attempted.
                    ChannelServices.RegisterChannel(m_TcpChannel, false);
                    WebPrintServer.WriteStatus(string.Format("TCP 通道已注册, 端口为 {0}", port));
                }
                catch (Exception ex)
                {
                    WebPrintServer.WriteError(string.Format("TCP 通道注册失败：{0}", ex.Message));
                }

                //注册服务器端HTTP信道
                try
                {
                    BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                    serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
                    IDictionary hsTable = new Hashtable();
                    hsTable["name"] = "http";
                    hsTable["port"] = port + 1;
                    this.m_HttpChannel = new HttpChannel(hsTable,
                        new BinaryClientFormatterSinkProvider(),
                        serverProvider
                    );
                    ChannelServices.RegisterChannel(this.m_HttpChannel, false);
                    WebPrintServer.WriteStatus(string.Format("HTTP 通道已注册, 端口为 {0}", port + 1));
                }
                catch (Exception ex)
                {
                    WebPrintServer.WriteError(string.Format("HTTP 通道注册失败：{0}", ex.Message));
                }
            }

            //注册服务器端IPC信道
            try
            {
                //60秒超时时间
                var stopwatch = Stopwatch.StartNew();
                Exception lastException = null;
                // A failed attempt, for instance while the fixed pipe name is still in use, is
                // retried every 100 ms for up to 60 seconds.
                while (stopwatch.ElapsedMilliseconds < 60000)
                {
                    try
                    {
                        BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                        BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                        serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
                        IDictionary hsTable = new Hashtable();
                        hsTable["portName"] = @"CivWebPrint";
                        hsTable["name"] = "CivWebPrintServer";
                        hsTable["authorizedGroup"] = "Everyone";
                        this.m_IpcChannel = new IpcChannel(hsTable, clientProvider, serverProvider);
                        ChannelServices.RegisterChannel(this.m_IpcChannel, false);
                        WebPrintServer.WriteStatus(string.Format("IPC 通道已注册, 端口为 {0}", hsTable["portName"]));
                        // Cleared on success, so the check after the loop does not rethrow an
                        // earlier attempt's error.
                        lastException = null;
                        break;
                    }
                    catch (Exception ex)
                    {
                        lastException = ex;
                        Thread.Sleep(100);
                    }
                }
                // An exception is only present when every attempt failed; the outer catch turns it
                // into a logged error instead of failing the constructor.
                if (lastException != null) throw lastException;
            }
            catch (Exception ex)
            {
                WebPrintServer.WriteError(string.Format("IPC 通道注册失败：{0}", ex.Message));
            }

            // Runs even if every channel failed; in Singleton mode one WebPrintServer instance
            // serves all callers on any registered channel.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(WebPrintServer), "Server", WellKnownObjectMode.Singleton);
        }

        /// <summary>
        /// Each channel is unregistered before it stops listening, and each in its own try, so one
        /// failure does not skip the rest. The fields are then nulled, so a second call does
        /// nothing.
        /// </summary>
        public void EndServer()
        {
            //反注册服务器端TCP信道
            try
            {
                if (this.m_TcpChannel != null)
                {
                    ChannelServices.UnregisterChannel(this.m_TcpChannel);
                    this.m_TcpChannel.StopListening(null);
                }
            }
            catch
            {
            }

            //反注册服务器端HTTP信道
            try
            {
                if (this.m_HttpChannel != null)
                {
                    ChannelServices.UnregisterChannel(this.m_HttpChannel);
                    this.m_HttpChannel.StopListening(null);
                }
            }
            catch
            {
            }

            //反注册服务器端IPC信道
            try
            {
                if (this.m_IpcChannel != null)
                {
                    ChannelServices.UnregisterChannel(this.m_IpcChannel);
                    this.m_IpcChannel.StopListening(null);
                }
            }
            catch
            {
            }

            m_TcpChannel = null;
            m_HttpChannel = null;
            m_IpcChannel = null;
        }

        /// <summary>
        /// Chooses the client transport once per process; later calls return at once until
        /// UninitializeClient resets protocol. host must not be null, as ToUpper would throw.
        /// </summary>
        public static void InitializeClient(string host)
        {
            if (protocol != null)
            {
                return;
            }
            try
            {
                // An empty name makes GetHostEntry return this machine's own entry, whose host
                // name and addresses are compared with host below.
                IPHostEntry iphEntry = Dns.GetHostEntry("");
                bool isLocal = false;
                if (!isLocal)
                {
                    // Case-insensitive match against this machine's DNS name, so "PC1" and "pc1"
                    // both count as local.
                    if (iphEntry.HostName.ToUpper() == host.ToUpper())
                        isLocal = true;
                }
                if (!isLocal)
                {
                    // Exact, case-sensitive comparisons against three literal aliases for this
                    // machine.
                    if (host == "." || host == "127.0.0.1" || host == "localhost")
                        isLocal = true;
                }
                if (!isLocal)
                {
                    IPAddress hostIP = null;
                    // An IP literal is local when it equals any address in the machine's own
                    // entry; anything else falls through to TCP.
                    if (IPAddress.TryParse(host, out hostIP))
                    {
                        foreach (var ip in iphEntry.AddressList)
                        {
                            if (hostIP.Equals(ip))
                            {
                                isLocal = true;
                                break;
                            }
                        }
                    }
                }
                if (isLocal)
                {
                    BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                    BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                    serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
                    IDictionary hsTable = new Hashtable();
                    // Appending the process id gives each client process its own pipe name, so two
                    // clients on one machine do not share one.
                    hsTable["portName"] = @"CivWebPrintClient" + Process.GetCurrentProcess().Id;
                    hsTable["name"] = "CivWebPrintClient";
                    hsTable["authorizedGroup"] = "Everyone";
                    var channel = new IpcChannel(hsTable, clientProvider, serverProvider);
                    ChannelServices.RegisterChannel(channel, false);
                    protocol = "ipc";
                    clientIpcChannel = channel;
                }
            }
            catch
            {
                // Rethrows with protocol still null, so a failed detection leaves the client
                // uninitialized and the call can be repeated.
                throw;
            }
            // Reached for remote hosts; port 0 lets the system pick any free port for this channel
            // to listen on.
            if (protocol == null)
            {
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
                IDictionary hsTable = new Hashtable();
                hsTable["name"] = "client";
                hsTable["port"] = 0;
                var channel = new TcpChannel(hsTable, clientProvider, serverProvider);
                ChannelServices.RegisterChannel(channel, false);
                protocol = "tcp";
                clientTcpChannel = channel;
            }
        }       

        /// <summary>
        /// Mirrors EndServer for the client channels; resetting protocol lets the next
        /// InitializeClient choose again, possibly for another host.
        /// </summary>
        public static void UninitializeClient()
        {
            //反注册客户端TCP信道
            try
            {
                if (clientTcpChannel != null)
                {
                    ChannelServices.UnregisterChannel(clientTcpChannel);
                    clientTcpChannel.StopListening(null);
                }
            }
            catch
            {
            }
            //反注册客户端IPC信道
            try
            {
                if (clientIpcChannel != null)
                {
                    ChannelServices.UnregisterChannel(clientIpcChannel);
                    clientIpcChannel.StopListening(null);
                }
            }
            catch
            {
            }
            protocol = null;
            clientTcpChannel = null;
            clientIpcChannel = null;
        }

        /// <summary>
        /// Null while uninitialized, otherwise "ipc" or "tcp"; GetServer reads it to build the URL.
        /// </summary>
        private static string protocol = null;

        public static bool IsClientInitialized()
        {
            return protocol != null;
        }

        public static WebPrintServer GetServer(string host, string port)
        {
            if (protocol == null)
                throw new InvalidOperationException("先调用 InitializeClient() 初始化");
            try
            {
                WebPrintServer server = null;
                switch (protocol)
                {
                    case "ipc":
                        server = (WebPrintServer)Activator.GetObject(typeof(WebPrintServer), "ipc://" + port + @"/Server");
                        break;
                    case "tcp":
                        server = (WebPrintServer)Activator.GetObject(typeof(WebPrintServer), "tcp://" + host + ":" + port + @"/Server");
                        break;
                }
                // GetObject only builds a proxy without contacting the server, so this call forces
                // a round trip; any failure, including connection errors, makes the method return
                // null.
                server.TestAlive(); //会出远程连接异常，说明访问不能连通
                return server;
            }
            catch
            {
                return null;
            }
        }
    }
}
