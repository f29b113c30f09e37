/*
 * Docflow description for an FNS 534 submission. It holds integer Gfv, recipients and non-nullable
 * period dates, optional origin docflow and document ids, inventory text, OGRN, file name and an
 * optional portal user id.
 */
using System;

namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    public class Fns534SubmissionDocflowDescription : IDocflowDescription
    {
        public int Gfv { get; set; }

        public string Recipient { get; set; }

        public string FinalRecipient { get; set; }

        public DateTime PeriodBegin { get; set; }

        public DateTime PeriodEnd { get; set; }

        public Guid? OriginDocflowId { get; set; }

        public Guid? OriginDocumentId { get; set; }

        public string InventoryDescription { get; set; }
        public string Ogrn { get; set; }
        public string Filename { get; set; }
        public Guid? PortalUserId { get; set; }
    }
}
