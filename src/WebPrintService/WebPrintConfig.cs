/*
 * Holds the service settings and round-trips them through XML. Load returns defaults when the file
 * is absent. Both methods fall back to WebPrintService.xml beside the application when given a
 * null or empty path.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace WebPrintService
{
    /// <summary>
    /// Derives from MarshalByRefObject, so a remote caller gets a reference to the instance rather
    /// than a copy.
    /// </summary>
    public class WebPrintConfig : MarshalByRefObject
    {
        public bool NotifyIcon = true;

        public bool NotifyIconNotified = false;
        
        public bool CompatibleMode = false;

        public bool RunWhenStart = true;

        public string OfficeTemplateUrl = @"http://{IP}/CityInterface/Services/Peldavia_MapGISCitySvr_OfficeTemplate/REST/OfficeTemplate.svc/";

        public int Port = 10006;

        public int Timeout = 60;

        public string PrinterName;

        public bool ManualPrint;

        public void Save(string xmlPath)
        {
            if (string.IsNullOrEmpty(xmlPath))
            {
                xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebPrintService.xml");
            }
            // FileMode.Create truncates an existing file, so the whole config is rewritten each
            // time.
            using (var stream = new FileStream(xmlPath, FileMode.Create))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(WebPrintConfig));
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    serializer.Serialize(sw, this);
                }
            }
        }

        public static WebPrintConfig Load(string xmlPath)
        {
            if (string.IsNullOrEmpty(xmlPath))
            {
                xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebPrintService.xml");
            }
            if (!File.Exists(xmlPath))
                return new WebPrintConfig();
            using (var stream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(WebPrintConfig));
                return ((WebPrintConfig)serializer.Deserialize(stream));
            }
        }
    }
}
