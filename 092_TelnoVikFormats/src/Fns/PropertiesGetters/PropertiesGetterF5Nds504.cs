/*
 * Appends VAT declaration attachment file names to the F5 property set. Seven fixed requisite
 * paths are each mapped to an NdsAttachmentFilenameKey, and only paths that have a value yield an
 * entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class PropertiesGetterF5Nds504 : PropertiesGetterF5
    {
        /// <summary>
        /// Only a stream constructor is offered, so instances always go through the base classes'
        /// stream-based reader and the warrant XML check.
        /// </summary>
        public PropertiesGetterF5Nds504(IClassificationProvider classificationProvider, Stream content, int gfv,
                                        AbstractReportingPeriodReader pr)
            : base(classificationProvider, content, gfv, pr)
        {
        }

        protected override HashSet<PropEntry> GetAdditionalProperties()
        {
            var entries = base.GetAdditionalProperties();
            // The filtered sequence is lazy, so the seven reader lookups happen while this loop
            // runs.
            foreach (var entry in GetAttachmentFilenameEntries())
                entries.Add(entry);
            return entries;
        }

        private IEnumerable<PropEntry> GetAttachmentFilenameEntries()
        {
            // Missing paths produce null placeholders, which the Where filter drops so the loop
            // never adds null to the set.
            return new[]
                    {
                        FindAttachmentFilenameEntry("КнигаПокуп@НаимКнПок", NdsAttachmentFilenameKey.PurchaseBook),
                        FindAttachmentFilenameEntry("КнигаПокупДЛ@НаимКнПокДЛ", NdsAttachmentFilenameKey.AdditionalPurchaseBook),
                        FindAttachmentFilenameEntry("КнигаПрод@НаимКнПрод", NdsAttachmentFilenameKey.SalesBook),
                        FindAttachmentFilenameEntry("КнигаПродДЛ@НаимКнПродДЛ", NdsAttachmentFilenameKey.AdditionalSalesBook),
                        FindAttachmentFilenameEntry("ЖУчВыстСчФ@НаимЖУчВыстСчФ", NdsAttachmentFilenameKey.InvoiceLog),
                        FindAttachmentFilenameEntry("ЖУчПолучСчФ@НаимЖУчПолучСчФ", NdsAttachmentFilenameKey.ReceivedInvoiceLog),
                        FindAttachmentFilenameEntry("ВыстСчФ_173.5@НаимВыстСчФ_173.5", NdsAttachmentFilenameKey.PersonIssuedInvoice),
                    }.Where(entry => entry != null);
        }

        /// <summary>
        /// Returns null, not an entry with a null value, when the path is absent.
        /// </summary>
        private PropEntry FindAttachmentFilenameEntry(string path, string key)
        {
            var value = reader.Read(path);
            return value != null ? new PropEntry(key, value) : null;
        }
    }
}
