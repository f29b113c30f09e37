/*
 * Extends FlashF5PropertiesGetter for documents that carry attachment file names. The raw
 * Attachments/... keys are excluded from the generic copy and re-added under
 * NdsAttachmentFilenameKey names after all base entries.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

#pragma warning disable 1591

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class FlashNdsPropertiesGetter : FlashF5PropertiesGetter
    {
        /// <summary>
        /// Fed to the base filter through BlackListSpecific, so these keys never appear under their
        /// raw names. They must match the keys read in GetAdditionalProperties below.
        /// </summary>
        private readonly string[] specificBlackList = new[]
                                               {
                                                   "Attachments/НаимКнПок", "Attachments/НаимКнПокДЛ",
                                                   "Attachments/НаимКнПрод", "Attachments/НаимКнПродДЛ",
                                                   "Attachments/НаимЖУчВыстСчФ", "Attachments/НаимЖУчПолучСчФ",
                                                   "Attachments/НаимВыстСчФ_173.5"
                                               };
        protected override string[] BlackListSpecific()
        {
            return specificBlackList;
        }

        protected override List<PropEntry> GetAdditionalProperties(int gfv, NameValueCollection properties)
        {
            // ToList copies the base list, and the attachment entries are appended to that copy
            // through AddIfNotNull in a fixed order.
            var entries = base.GetAdditionalProperties(gfv, properties).ToList();
            entries.AddIfNotNull(NdsAttachmentFilenameKey.PurchaseBook,                properties["Attachments/НаимКнПок"]);
            entries.AddIfNotNull(NdsAttachmentFilenameKey.AdditionalPurchaseBook,      properties["Attachments/НаимКнПокДЛ"]);
            entries.AddIfNotNull(NdsAttachmentFilenameKey.SalesBook,                   properties["Attachments/НаимКнПрод"]);
            entries.AddIfNotNull(NdsAttachmentFilenameKey.AdditionalSalesBook,         properties["Attachments/НаимКнПродДЛ"]);
            entries.AddIfNotNull(NdsAttachmentFilenameKey.InvoiceLog,                  properties["Attachments/НаимЖУчВыстСчФ"]);
            entries.AddIfNotNull(NdsAttachmentFilenameKey.ReceivedInvoiceLog,          properties["Attachments/НаимЖУчПолучСчФ"]);
            entries.AddIfNotNull(NdsAttachmentFilenameKey.PersonIssuedInvoice,         properties["Attachments/НаимВыстСчФ_173.5"]);
            return entries;
        }
    }
}
