// Stand-in for Excel's interop assembly (Microsoft.Office.Interop.Excel): there is no Excel on this
// machine and no registry serves the assembly. It holds only what WebPrintWorker calls: a workbook is
// read as XML, and printing writes one line to standard output naming the file and the printer.
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        bool Visible { get; set; }
        bool DisplayAlerts { get; set; }
        Workbooks Workbooks { get; }
        int Hwnd { get; }
        void Quit();
    }

    public class ApplicationClass : _Application
    {
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; } = true;
        public Workbooks Workbooks { get; } = new Workbooks();
        public int Hwnd => 0;

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public _Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter,
            object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(Filename);
            }
            catch (Exception ex)
            {
                throw new COMException("Excel cannot open the file '" + Filename + "': " + ex.Message);
            }
            return new _Workbook(Filename);
        }
    }

    public class _Workbook
    {
        private readonly string fullName;

        internal _Workbook(string fullName)
        {
            this.fullName = fullName;
        }

        public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter,
            object PrintToFile, object Collate, object PrToFileName)
        {
            string printer = ActivePrinter as string;
            Console.WriteLine("Excel: printed {0} on {1}", fullName, string.IsNullOrEmpty(printer) ? "the default printer" : printer);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }
}
