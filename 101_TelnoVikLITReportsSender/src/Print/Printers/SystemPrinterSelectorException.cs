/*
 * Exception carrying a user-facing message that names a printer SystemPrinterSelector could not
 * make the system default.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Print.Printers
{
    internal class SystemPrinterSelectorException : ApplicationException
    {
        public SystemPrinterSelectorException(string selectedPrinter)
            : base(
                $"Печать на принтере \"{selectedPrinter}\" невозможна. Попробуйте выбрать для печати другой принтер")
        {
        }
    }
}
