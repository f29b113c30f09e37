/*
 * The ЕДПФР envelope GUID and timestamp, read once by EdPfrReader.
 */
using System;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class EdPfrData
    {
        public Guid DocumentId;
        public DateTime? DocumentDateTime;
    }
}
