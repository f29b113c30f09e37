/*
 * Lists calendar kinds. Explicit values start at 2, so 0 matches no member.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public enum CalendarType
{
    Talk = 2,
    External = 3,
    Ews = 4,
    CalDav = 5,
}
