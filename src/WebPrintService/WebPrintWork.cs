using System;

namespace WebPrintService
{
    /// <summary>
    /// 一个打印任务：请求方式、地址和 POST 数据；经 Remoting 传给调用方，故可序列化。
    /// </summary>
    [Serializable]
    public class WebPrintWork
    {
        public WebPrintWork(string method, string url, byte[] postData)
        {
            Method = method;
            Url = url;
            PostData = postData;
        }

        public string Method { get; private set; }

        public string Url { get; private set; }

        public byte[] PostData { get; private set; }
    }
}
