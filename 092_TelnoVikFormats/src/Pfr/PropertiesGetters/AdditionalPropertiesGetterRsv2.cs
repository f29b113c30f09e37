/*
 * Reports IsZeroBalance from the accrued and paid totals, each summed by the base class over the
 * two OPS inner tags.
 */
using System.Collections.Generic;
using System.IO;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    internal class AdditionalPropertiesGetterRsv2 : PfrRsvAdditionalPropertiesGetterBase
    {
        private const string row110Tag = "РасчетПоСтраховымВзносамНачисленнымИуплаченным/НачисленоВзносовСначалаРасчетногоПериода";
        private const string row140Tag = "РасчетПоСтраховымВзносамНачисленнымИуплаченным/УплаченоВзносовСначалаРасчетногоПериода";

        private readonly string[] opsInnerTags = {"ОПСстраховаяЧасть", "ОПСнакопительнаяЧасть"};

        public AdditionalPropertiesGetterRsv2(Stream content) : base(content, 3)
        {
        }
        
        public override HashSet<PropEntry> GetAdditionalProperties()
        {
            return new HashSet<PropEntry>
            {
                new PropEntry(PropertyName_IsZeroBalance, IsZeroBalance() ? "true" : "false")
            };
        }

        /// <summary>
        /// The paid total is read only when the accrued total is exactly zero. A nonzero or null
        /// total, such as one from an unparsable amount, gives false, and missing tags count as
        /// zero, so a document without them gives true.
        /// </summary>
        private bool IsZeroBalance()
        {
            var total110Tag2017 = GetTagTotalValue(row110Tag, opsInnerTags);
            if (total110Tag2017 == 0)
            {
                var total140Tag2017 = GetTagTotalValue(row140Tag, opsInnerTags);

                return total140Tag2017 == 0;
            }

            return false;
        }
    }
}
