/*
 * Shared base for the printers: it holds the log and a PrintDocument whose
 * PrinterSettings.PrinterName records the target printer, which SetPrinter accepts only if that
 * printer is installed.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using log4net;

namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    public abstract class PrinterBase
    {
        protected static readonly ILog log = LogManager.GetLogger("Core");
        protected readonly PrintDocument printDocument = new PrintDocument();

        public void SetPrinter(string name)
        {
            if (!IsKnownPrinter(name))
                throw new ArgumentOutOfRangeException("Неизвестный принтер: " + name);
            printDocument.PrinterSettings.PrinterName = name;
        }

        /// <summary>
        /// Pumps messages every 50 ms so the UI thread stays responsive. The wait rounds up to a
        /// multiple of 50, so 120 ms gives three steps (150 ms) and 0 does not wait.
        /// </summary>
        protected static void SingleThreadResponsiveSleep(int milliseconds)
        {
            for (var i = 0; i < milliseconds; i += 50)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
        }

        private bool IsKnownPrinter(string printerName)
        {
            return PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName);
        }
    }
}
