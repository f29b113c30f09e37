/*
 * Two name display orders, numbered from 1, so 0 matches no member.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum NameDisplayType
    {
        FirstnameSurname = 1,
        SurnameFirstnamePatronymic = 2
    }
}
