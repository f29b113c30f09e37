/*
 * PFR document that adds the ЕДПФР envelope GUID and timestamp, taken from the EdPfrData given at
 * construction, to the common data passed to its base.
 */
using System;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    public class EDPFRDocument : PFRDocument, IEDPFRDocument
    {
        private readonly EdPfrData edPfrData;

        internal EDPFRDocument(EdPfrData edPfrData, CommonData commonData)
            : base(commonData) =>
            this.edPfrData = edPfrData;

        public Guid DocumentId => edPfrData.DocumentId;

        public DateTime? DocumentDateTime => edPfrData.DocumentDateTime;
    }
}
