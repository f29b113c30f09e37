/*
 * Gives one extra property for a PFR document: the bunch count read through the base class's
 * requisiteReader from the ВЕДОМОСТЬ_УПЛАТЫ element, stored as SZVBunchesNumber.
 */
using System.Collections.Generic;
using System.IO;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    /// <summary>
    /// Основчек из 5 раздела ДСВ1
    /// </summary>
    internal class AdditionalPropertiesGetterAdv11 : PfrAdditionalPropertiesGetterBase
    {
        public AdditionalPropertiesGetterAdv11(Stream content, IClassificationProvider classificationProvider, int gfv)
            : base(content, classificationProvider, gfv)
        {
        }

        public override HashSet<PropEntry> GetAdditionalProperties()
        {
            var additionalProperties = new HashSet<PropEntry>();
            var bunchesNum = requisiteReader.Read(@"ВЕДОМОСТЬ_УПЛАТЫ/ЧислоПачек");
            // When the read returns null the set comes back empty; otherwise it holds this single
            // entry.
            if (bunchesNum != null)
                additionalProperties.Add(new PropEntry("SZVBunchesNumber", bunchesNum));
            return additionalProperties;
        }
    }
}
