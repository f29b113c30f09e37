/*
 * Collects bunch counts and bunch file names from a PFR inventory document through the base
 * class's requisiteReader and returns them as extra properties. Each property is added only when
 * its source value is present, so the set may be empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.XPath;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    /// <summary>
    /// Основчек из таблицы 6.2. универсальных кодов
    /// </summary>
    internal class AdditionalPropertiesGetterAdv62 : PfrAdditionalPropertiesGetterBase
    {
        public AdditionalPropertiesGetterAdv62(Stream content, IClassificationProvider classificationProvider, int gfv)
            : base(content, classificationProvider, gfv)
        {
        }

        public override HashSet<PropEntry> GetAdditionalProperties()
        {
            var additional = new HashSet<PropEntry>();

            // Only the first match of each count is kept, and with no match the property is left
            // out.
            var initialPackageCountRequisites = requisiteReader.ReadAll(@"ОПИСЬ_СВЕДЕНИЙ_ПЕРЕДАВАЕМЫХ_СТРАХОВАТЕЛЕМ/ЧислоИсходныхПачек").FirstOrDefault();
            if (initialPackageCountRequisites != null)
                additional.Add(new PropEntry("StartSZVBunchesNumber", initialPackageCountRequisites));

            var correctionPackageCountRequisites = requisiteReader.ReadAll(@"ОПИСЬ_СВЕДЕНИЙ_ПЕРЕДАВАЕМЫХ_СТРАХОВАТЕЛЕМ/ЧислоКорректирующихПачек").FirstOrDefault();
            if (correctionPackageCountRequisites != null)
                additional.Add(new PropEntry("CorrectionSZVBunchesNumber", correctionPackageCountRequisites));

            // File names are gathered in document order and joined with '|', so files a.xml and
            // b.xml give "a.xml|b.xml". The same value is stored under both StartSZVBunchesNames
            // and StartBunchesNames.
            var startSzvBunchesNames = requisiteReader.ReadAll(@"СведенияОбИсходныхСведениях/ИмяФайла").ToArray();
            if (startSzvBunchesNames.Length > 0)
            {
                var value = string.Join("|", startSzvBunchesNames);
                additional.Add(new PropEntry("StartSZVBunchesNames", value));
                additional.Add(new PropEntry("StartBunchesNames", value));
            }

            var correctionSzvBunchesNames = requisiteReader.ReadAll(@"СведенияОкорректирующихСведениях/ИмяФайла").ToArray();
            // An empty array adds neither correction name property.
            if (correctionSzvBunchesNames.Length > 0)
            {
                var value = string.Join("|", correctionSzvBunchesNames);
                additional.Add(new PropEntry("CorrectionSZVBunchesNames", value));
                // Дублируем, т.к. требования в некоторых местах указывают другой вариант свойства "CorrectionBunchesNames"
                additional.Add(new PropEntry("CorrectionBunchesNames", value));
            }

            return additional;
        }
    }
}
