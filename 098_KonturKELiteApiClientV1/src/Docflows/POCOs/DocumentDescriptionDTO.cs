/*
 * Plain data holder for a document's description: GFV, reporting period bounds and correction
 * type.
 */
namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    using System;

    public class DocumentDescriptionDTO
    {
        /// <summary>
        /// ГФВ.
        /// </summary>
        public string Gfv { get; set; }

        public DateTime? PeriodBegin { get; set; }

        public DateTime? PeriodEnd { get; set; }

        public string CorrectionType { get; set; }
    }
}
