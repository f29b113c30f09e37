/*
 * Replaces every occurrence of the misspelled code ПризПеридОтч in a string with ПризПериодОтч.
 */
namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL
{
    internal static class KnownFormatErrors
    {
        public static string FixFnsFormat(string sourceContent)
        {
            return sourceContent.Replace("ПризПеридОтч", "ПризПериодОтч");
        }
    }
}
