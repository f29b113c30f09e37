/*
 * Picks a display form name from a parsed format document according to its concrete type.
 */
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.Actions.ReportGrouping
{
    public class FormatsFormnameExtractor : IFormatsFormnameExtractor
    {
        public string FindFormname(KELiteDocument formatsDocument)
        {
            // FNS, Stat and FSS documents prefer the short form name and fall back to the full
            // one. KELitePfrDocument uses only FormName, both ION types give a fixed string, and
            // any other type or a null document gives null, since type patterns never match null.
            switch (formatsDocument)
            {
                case KELiteFnsDocument fnsDocument:
                    return fnsDocument.ShortFormName ?? fnsDocument.FormName;
                case KELiteStatDocument statDocument:
                    return statDocument.ShortFormName ?? statDocument.FormName;
                case KELiteFssDocument fssDocument:
                    return fssDocument.ShortFormName ?? fssDocument.FormName;
                case KELitePfrDocument pfrDocument:
                    return pfrDocument.FormName;
                case KELiteIonDocument _:
                case KELiteIonDocumentOld _:
                    return "Запрос ИОН";
            }
            return null;
        }
    }
}
