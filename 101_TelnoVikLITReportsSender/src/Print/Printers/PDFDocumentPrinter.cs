/*
 * Prints a PDF file by passing it to an AcrobatReaderDocumentPrinter once per copy, aimed at the
 * printer chosen through SetPrinter; one such object serves all copies, and copies of zero or less
 * print nothing.
 */
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Tools.PDF;

namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    public class PDFDocumentPrinter : PrinterBase, IFilePrinter
    {
        private readonly IAcrobatReader acrobatReader;

        public PDFDocumentPrinter(IAcrobatReader acrobatReader)
        {
            this.acrobatReader = acrobatReader;
        }

        public void Print(string filename, short copies)
        {
            using (var acrobatReaderPrinter = new AcrobatReaderDocumentPrinter(acrobatReader))
                for (var i = 0; i < copies; i++)
                    acrobatReaderPrinter.Print(new File(filename), printDocument.PrinterSettings.PrinterName);
        }
    }
}
