/*
 * Distinguishes an initial report document from a corrective one, and tags each member with a
 * Russian EnumDescription text.
 */
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public enum ReportDocumentType
    {
        [EnumDescription("первичный")]
        Initial,

        [EnumDescription("корректирующий")]
        Corrective,
    }
}
