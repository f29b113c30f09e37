/*
 * Computes extra properties from a report's XML by reading requisites through the base class
 * reader. GetAdditionalProperties always adds IsZeroBalance and adds the bunch file name lists and
 * the correction type only when they are present. IsZeroBalance walks a fixed sequence of row
 * paths, each summed over its inner tags, and answers true only if every sum is exactly zero.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    internal class AdditionalPropertiesGetterRsv1 : PfrRsvAdditionalPropertiesGetterBase
    {
        /// <summary>
        /// Row paths for several document layouts; the layouts differ in section and element names,
        /// so IsZeroBalance tries every one of them.
        /// </summary>
        private const string row114Tag = "РасчетПоНачисленнымИуплаченнымСтраховымВзносам/НачисленоСначалаРасчетногоПериода/ПоследниеТриМесяцаИтого";
        private const string row144Tag = "РасчетПоНачисленнымИуплаченнымСтраховымВзносам/УплаченоСначалаРасчетногоПериода/ПоследниеТриМесяцаИтого";
        private const string row114Tag2012 = "Раздел1РасчетПоНачисленнымУплаченным/НачисленоСначалаРасчетногоПериода2012/ПоследниеТриМесяцаИтого2012";
        private const string row144Tag2012 = "Раздел1РасчетПоНачисленнымУплаченным/УплаченоСначалаРасчетногоПериода2012/ПоследниеТриМесяцаИтого2012";
        private const string row114Tag2013 = "Раздел1РасчетПоНачисленнымУплаченным/НачисленоСначалаРасчетногоПериода2013/ПоследниеТриМесяцаИтого2013";
        private const string row144Tag2013 = "Раздел1РасчетПоНачисленнымУплаченным/УплаченоСначалаРасчетногоПериода2013/ПоследниеТриМесяцаИтого2013";
        private const string row114Tag2014 = "Раздел1РасчетПоНачисленнымУплаченным2014/НачисленоСначалаРасчетногоПериода2014/ПоследниеТриМесяцаИтого2014";
        private const string row114Tag2015 = "Раздел1РасчетПоНачисленнымУплаченным/НачисленоСначалаРасчетногоПериода/ПоследниеТриМесяцаИтого";
        private const string row114Tag2015V1 = "Раздел1РасчетПоНачисленнымУплаченным2014/НачисленоСначалаРасчетногоПериода/ПоследниеТриМесяцаИтого";
        private const string row114Tag2015V2 = "Раздел1РасчетПоНачисленнымУплаченным2015/НачисленоСначалаРасчетногоПериода/ПоследниеТриМесяцаИтого";

        /// <summary>
        /// Inner amounts summed under the first six row paths.
        /// </summary>
        private readonly string[] opsInnerTags = {
            "ОПСстраховаяЧасть",
            "ОПСнакопительнаяЧасть",
            "ОПСстраховаяЧастьПоДопТар1",
            "ОПСстраховаяЧастьПоДопТар2",
        };

        /// <summary>
        /// Inner amounts summed under row114Tag2014 and the three paths after it.
        /// </summary>
        private readonly string[] opsInnerTags2014 = {
            "ОПСстраховаяЧасть",
            "ОПСнакопительнаяЧасть",
            "СтраховыеВзносыОПС",
            "ВзносыПоДопТарифу",
            "ВзносыПоДопТарифу1",
            "ВзносыПоДопТарифу2_18"
        };

        /// <summary>
        /// Depth 4 is handed to XmlRequisiteReader; the other RSV getters pass 2 or 3.
        /// </summary>
        public AdditionalPropertiesGetterRsv1(Stream content) : base(content, 4)
        {
        }
        
        public override HashSet<PropEntry> GetAdditionalProperties()
        {
            var result = new HashSet<PropEntry>
            {
                new PropEntry(PropertyName_IsZeroBalance, IsZeroBalance() ? "true" : "false")
            };

            // Several file names are joined with '|', so entries a.xml and b.xml give
            // "a.xml|b.xml"; with no entries, the property is left out.
            var startBunchesNames = requisiteReader.ReadAll("Раздел_2_5/ПереченьПачекИсходныхСведенийПУ/СведенияОпачкеИсходных/ИмяФайла").ToArray();
            if (startBunchesNames.Length > 0)
                result.Add(new PropEntry("StartBunchesNames", string.Join("|", startBunchesNames)));

            var correctionNames = requisiteReader.ReadAll("Раздел_2_5/ПереченьПачекКорректирующихСведенийПУ/СведенияОпачкеКорректирующих/ИмяФайла").ToArray();
            if (correctionNames.Length > 0)
                result.Add(new PropEntry("CorrectionBunchesNames", string.Join("|", correctionNames)));

            // The value is used only when it is non-empty, so an absent or empty correction type
            // adds nothing.
            var correctionType = requisiteReader.Read("ТипКорректировки");
            if (!string.IsNullOrEmpty(correctionType))
                result.Add(new PropEntry("Rsv1CorrectionType", correctionType));

            return result;
        }

        /// <summary>
        /// Checks the paths in order and stops at the first total that is not zero. Missing tags
        /// count as 0, so a document containing none of them is zero-balance. A null total, caused
        /// by an unparsable amount, also fails the == 0 test and gives false. Example: an
        /// ОПСстраховаяЧасть of 100.50 under row114Tag makes the first total 100.50 and returns
        /// false without reading the rest.
        /// </summary>
        private bool IsZeroBalance()
        {
            var total114Tag = GetTagTotalValue(row114Tag, opsInnerTags);
            if (total114Tag == 0)
            {
                // This step reads row144Tag with the older inner tags.
                var total114Tag2014 = GetTagTotalValue(row144Tag, opsInnerTags);
                if (total114Tag2014 == 0)
                {
                    var total114Tag4Years = GetTagTotalValue(row114Tag2012, opsInnerTags);
                    if (total114Tag4Years == 0)
                    {
                        var total114Tag2014_4Years = GetTagTotalValue(row144Tag2012, opsInnerTags);
                        if (total114Tag2014_4Years == 0)
                        {
                            var total114Tag2015 = GetTagTotalValue(row114Tag2013, opsInnerTags);
                            if (total114Tag2015 == 0)
                            {
                                var total114Tag2015_2014 = GetTagTotalValue(row144Tag2013, opsInnerTags);
                                if (total114Tag2015_2014 == 0)
                                {
                                    var total114Tag2016 = GetTagTotalValue(row114Tag2014, opsInnerTags2014);
                                    if (total114Tag2016 == 0)
                                    {
                                        var total114Tag2017 = GetTagTotalValue(row114Tag2015, opsInnerTags2014);
                                        if (total114Tag2017 == 0)
                                        {
                                            var total114Tag2019 = GetTagTotalValue(row114Tag2015V1, opsInnerTags2014);
                                            if (total114Tag2019 == 0)
                                            {
                                                var total114Tag2020 = GetTagTotalValue(row114Tag2015V2, opsInnerTags2014);

                                                // Once every earlier total is zero, the last path's
                                                // total alone decides the result.
                                                return total114Tag2020 == 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
