/*
 * Prints named string content in a chosen number of copies on a printer set by name.
 */
namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    public interface IContentPrinter
    {
        void SetPrinter(string name);

        void Print(string documentName, string content, short copies);
    }
}
