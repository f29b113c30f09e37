/*
 * Order in which a user's name parts are shown.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public enum NameDisplayType
    {
        FirstnameSurname = 1,
        SurnameFirstnamePatronymic = 2
    }
}
