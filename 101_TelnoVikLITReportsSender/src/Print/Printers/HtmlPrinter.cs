/*
 * Prints HTML content by loading it into a WinForms WebBrowser, waiting for it to render, and then
 * calling its Print once per copy. WebBrowser.Print uses the system default printer, so each
 * attempt runs inside a SystemPrinterSelector. That selector makes the printer chosen through
 * SetPrinter the default and restores the old default afterwards. Each copy gets up to three
 * tries, and each try is preceded by a message-pumping sleep.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    public class HtmlPrinter : PrinterBase, IContentPrinter
    {
        private const int MaxPrintRetryCount = 3;
        private readonly int beforeDisposingInterval;
        private readonly int interPrintingInterval;

        public HtmlPrinter(int interPrintingInterval, int beforeDisposingInterval)
        {
            this.interPrintingInterval = interPrintingInterval;
            this.beforeDisposingInterval = beforeDisposingInterval;
        }

        public void Print(string documentName, string content, short copies)
        {
            var copyNumber = 1;
            log.Info($"Start printing {copies} copies of document '{documentName}'");
            using (var wb = CreatePrintingWebBrowser())
            {
                wb.DocumentText = content;
                log.Info($"Web browser state is '{wb.ReadyState}'");
                // DocumentText loads asynchronously, so messages are pumped until the document is
                // complete before it is titled and printed.
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                    Application.DoEvents();
                if (wb.Document != null)
                    wb.Document.Title = documentName;
                do
                {
                    log.Info($"Start printing copy number {copyNumber} of '{documentName}'");
                    for (var retryCount = 0; retryCount < MaxPrintRetryCount; retryCount++)
                    {
                        log.Info($"Start printing copy number {copyNumber} of '{documentName}' try number {retryCount}");
                        SingleThreadResponsiveSleep(interPrintingInterval);
                        try
                        {
                            using (var printerSelector = new SystemPrinterSelector())
                            {
                                printerSelector.SetPrinter(printDocument.PrinterSettings.PrinterName);
                                wb.Print();
                            }
                            // Exits the retry loop after the first successful print; if all three
                            // tries throw, the errors are only logged and the next copy begins.
                            break;
                        }
                        catch (Exception e)
                        {
                            log.Error("Ошибка при печати документа '" + documentName + "'", e);
                        }
                    }
                    log.Info($"End printing copy number {copyNumber} of '{documentName}'");
                } while (copyNumber++ < copies);
                SingleThreadResponsiveSleep(beforeDisposingInterval);
            }
            log.Info("End printing document '" + documentName + "'");
        }

        private WebBrowser CreatePrintingWebBrowser()
        {
            return new WebBrowser {ScriptErrorsSuppressed = true};
        }
    }
}
