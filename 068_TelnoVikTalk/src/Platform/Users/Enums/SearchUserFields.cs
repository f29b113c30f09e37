/*
 * User fields a search may target, numbered from 1.
 */
namespace TelnoVik.Talk.Platform.Users.Enums
{
    public enum SearchUserFields
    {
        FullName = 1,

        Department = 2,

        Email = 3,

        Phone = 4,

        Post = 5,

        Surname = 6,

        Firstname = 7,

        Patronymic = 8
    }
}
