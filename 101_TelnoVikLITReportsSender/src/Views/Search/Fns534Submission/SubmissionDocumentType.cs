/*
 * Distinguishes an initial submission document from a corrective one, and tags each member with a
 * Russian EnumDescription text.
 */
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission
{
    public enum SubmissionDocumentType
    {
        [EnumDescription("первичный")]
        Initial,

        [EnumDescription("корректирующий")]
        Corrective,
    }
}
