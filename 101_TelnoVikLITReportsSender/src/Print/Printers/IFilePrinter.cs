/*
 * Prints a file by name, in a short copy count, on a printer chosen by SetPrinter.
 */
namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    public interface IFilePrinter
    {
        void SetPrinter(string name);
        void Print(string filename, short copies);
    }
}
