/*
 * Gives one extra property for a PFR document: the bunch count read through the base class's
 * requisiteReader from the СВОДНАЯ_ВЕДОМОСТЬ element, stored as SZVBunchesNumber.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    /// <summary>
    /// Основчек из Таблицы универсальных кодов
    /// </summary>
    internal class AdditionalPropertiesGetterAdv10 : PfrAdditionalPropertiesGetterBase
    {
        public AdditionalPropertiesGetterAdv10(Stream content, IClassificationProvider classificationProvider, int gfv)
            : base(content, classificationProvider, gfv)
        {
        }

        public override HashSet<PropEntry> GetAdditionalProperties()
        {
            var additional = new HashSet<PropEntry>();

            var bunchesNum = requisiteReader.Read(@"СВОДНАЯ_ВЕДОМОСТЬ/ЧислоПачек");
            // A null read adds nothing, so the set is either empty or holds this one entry.
            if (bunchesNum != null)
                additional.Add(new PropEntry("SZVBunchesNumber", bunchesNum));

            return additional;
        }
    }
}
