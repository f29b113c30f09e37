/*
 * Reports IsZeroBalance from a single base amount read from the report.
 */
using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    internal class AdditionalPropertiesGetterRsv1_6 : PfrRsvAdditionalPropertiesGetterBase
    {
        public AdditionalPropertiesGetterRsv1_6(Stream content) : base(content, 2)
        {
        }
        
        public override HashSet<PropEntry> GetAdditionalProperties()
        {
            return new HashSet<PropEntry>
            {
                new PropEntry(PropertyName_IsZeroBalance, IsZeroBalance() ? "true" : "false")
            };
        }

        private bool IsZeroBalance()
        {
            // An absent or empty value counts as zero balance. Otherwise the value is parsed, and
            // "0.00" gives true, while an unparsable value gives null, which is not equal to 0 and
            // so gives false.
            var fund6PaperTag = requisiteReader.Read("СВЕДЕНИЯ_ПО_ПАЧКЕ_ДОКУМЕНТОВ_РАЗДЕЛА_6/БазаДляНачисленияСтраховыхВзносовНеПревышающаяПредельную");
            if (!string.IsNullOrEmpty(fund6PaperTag))
            {
                var decimalValue = GetParsedDecimalTagValue(fund6PaperTag);

                return decimalValue == 0;
            }

            return true;
        }
    }
}
