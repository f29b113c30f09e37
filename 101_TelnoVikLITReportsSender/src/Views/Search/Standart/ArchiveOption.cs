/*
 * Offers two search choices, active or archive, and tags each with a Russian EnumDescription text.
 */
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public enum ArchiveOption
    {
        [EnumDescription("Активные")]
        Active,

        [EnumDescription("Архивные")]
        Archive
    }
}
