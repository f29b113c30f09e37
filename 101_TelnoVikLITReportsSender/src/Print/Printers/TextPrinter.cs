using System;
using System.Drawing;
using System.Drawing.Printing;

namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    /// <summary>
    /// Prints plain text, wrapping it across as many pages as needed.
    /// </summary>
    public class TextPrinter : PrinterBase, IContentPrinter
    {
        private const int InterPrintingInterval = 300;
        private const int MaxPrintRetryCount = 3;
        private readonly Font font = SystemFonts.DefaultFont;
        private string stringToPrint;

        public TextPrinter(Font font = null)
        {
            if(font != null)
                this.font = font;

            printDocument.PrintPage += PrintDocument_PrintPage;
        }

        public void Print(string documentName, string content, short copies)
        {
            printDocument.DocumentName = documentName;
            // The driver is asked for one copy per Print call; the loop repeats it for each copy.
            printDocument.PrinterSettings.Copies = 1;

            for (var i = 0; i < copies; i++)
                for (var retryCount = 0; retryCount < MaxPrintRetryCount; retryCount++)
                {
                    // Waits before every attempt, retries included.
                    SingleThreadResponsiveSleep(InterPrintingInterval);
                    // Reset on each attempt because PrintPage consumes the string page by page.
                    stringToPrint = content;
                    try
                    {
                        printDocument.Print();
                    }
                    catch (Exception e)
                    {
                        log.Error("Ошибка при печати документа '" + documentName + "'", e);
                        continue;
                    }
                    break;
                }
        }

        /// <summary>
        /// Called once per page: draws what fits in the margins and keeps the rest for the next
        /// page.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            var linesPerPage = 0;
            var charactersOnPage = 0;

            // Sets the value of charactersOnPage to the number of characters 
            // of stringToPrint that will fit within the bounds of the page.
            e.Graphics.MeasureString(stringToPrint, font, e.MarginBounds.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);

            // Draws the string within the bounds of the page
            e.Graphics.DrawString(stringToPrint, font, Brushes.Black, e.MarginBounds, StringFormat.GenericTypographic);

            // Remove the portion of the string that has been printed.
            stringToPrint = stringToPrint.Substring(charactersOnPage);

            // Check to see if more pages are to be printed.
            e.HasMorePages = stringToPrint.Length > 0;
        }
    }
}
