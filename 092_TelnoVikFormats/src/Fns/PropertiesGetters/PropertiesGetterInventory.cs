/*
 * Keeps the F5 extraction but replaces the warrant hook, so only the sender and signer attribute
 * codes are recorded there.
 */
using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class PropertiesGetterInventory : PropertiesGetterF5
    {
        public PropertiesGetterInventory(IClassificationProvider classificationProvider, Stream content, int gfv, AbstractReportingPeriodReader pr) : base(classificationProvider, content, gfv, pr)
        {
        }

        public PropertiesGetterInventory(IClassificationProvider classificationProvider, IRequisitesReader reader, int gfv, AbstractReportingPeriodReader pr) : base(classificationProvider, reader, gfv, pr)
        {
        }

        /// <summary>
        /// Replaces F5's hook entirely: no FormWithRepresentative or BossName entry is produced,
        /// and ПрПодп has no ПрПодпУП fallback.
        /// </summary>
        protected override void GetPropertiesForWarrant(HashSet<PropEntry> entries)
        {
            // The ПризОтпрУП value is stored under the shorter key ПрОтпр, and an empty or missing
            // value adds nothing.
            var readPrOtpravUp = reader.Read("ПризОтпрУП");
            if (!string.IsNullOrEmpty(readPrOtpravUp))
                entries.Add(new PropEntry("ПрОтпр", readPrOtpravUp));
            var readPrPodp = reader.Read("ПрПодп");
            if (!string.IsNullOrEmpty(readPrPodp))
                entries.Add(new PropEntry("ПрПодп", readPrPodp));
        }
    }
}
