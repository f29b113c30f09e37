/*
 * Lists installed printers and finds the default one by checking each printer in turn. GetDefault
 * calls GetAll and returns the first printer that reports itself as default. PrintDocumentSettings
 * pairs a printer name with a copy count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using log4net;

namespace TelnoVik.LIT.ReportsSender.Print
{
    public class PrintDocumentSettings
    {
        public PrintDocumentSettings(string printer, short copies)
        {
            Printer = printer;
            Copies = copies;
        }

        public string Printer { get; set; }
        public short Copies { get; set; }
    }

    public class PrintersProvider : IPrintersProvider
    {
        public PrintersProvider([NotNull] ILog log)
        {
            // A null log fails here at construction, so later logging calls need no null checks.
            this.log = log ?? throw new ArgumentNullException("log");
        }

        public List<string> GetAll()
        {
            try
            {
                log.Info("Start getting installed printers");
                // InstalledPrinters is a non-generic collection, so Cast<string> is needed before
                // ToList.
                var printers = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
                log.Info(string.Format("Found {0} printers", printers.Count));
                return printers;
            }
            catch (Win32Exception e)
            {
                // The Win32Exception is kept as InnerException, while the outer message is meant
                // for the user.
                throw new Exception("Ошибка при получении доступа к принтерам. Проверьте наличие доступных устройств печати.", e);
            }
        }

        public string GetDefault()
        {
            log.Info("Start looking for the default printer");
            var printerSettings = new PrinterSettings();
            foreach(var printerName in GetAll())
            {
                // One settings object is reused, and setting PrinterName makes IsDefaultPrinter
                // refer to that printer.
                printerSettings.PrinterName = printerName;
                if (printerSettings.IsDefaultPrinter)
                {
                    log.Info("Default printer is '" + printerName + "'");
                    return printerName;
                }
            }
            log.Info("Couldn't find the default printer");
            // An empty string, not null, means no default was found, for example when no printers
            // are installed.
            return string.Empty;
        }

        private readonly ILog log;
    }
}
