/*
 * Lists printer names as a never-null list and names the default printer.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Print
{
    public interface IPrintersProvider
    {
        [NotNull]
        List<string> GetAll();
        string GetDefault();
    }
}
