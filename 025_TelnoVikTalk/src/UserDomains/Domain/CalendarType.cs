/*
 * Kinds of calendar source. The numbering starts at 1, so 0 is not a named member.
 */
using TelnoVik.Talk.Billing;
using TelnoVik.Talk.Billing.Domain;

namespace TelnoVik.Talk.UserDomains.Domain
{
    // Менять только для нового источника/календаря
    public enum CalendarType
    {
        Staff = 1,
        Talk = 2,
        External = 3,
        Ews = 4,
        CalDav = 5
    }
}
