/*
 * Rewrites a known misspelling of the ПризПериодОтч requisite name, so lookups by the correct name
 * find it.
 */
namespace TelnoVik.Formats.Fns.RequisiteReaders
{
    internal class KnownFormatErrors
    {
        public static string FixFnsFormat(string sourceContent)
        {
            return sourceContent.Replace("ПризПеридОтч", "ПризПериодОтч");
        }
    }
}
