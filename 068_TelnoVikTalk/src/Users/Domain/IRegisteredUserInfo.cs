/*
 * Read-only contract for a registered user: identity (Id, Key, Type), profile and contact fields,
 * account flags such as Disabled, Removed and DeletedBySelf, and presence Status. Avatar details
 * and inactivity are methods rather than properties.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Domain
{
    [PublicAPI]
    public interface IRegisteredUserInfo
    {
        string Id { get; }
        string Key { get; }
        UserType Type { get; }
        string Login { get; }
        string Email { get; }
        string Firstname { get; }
        string Surname { get; }
        string Patronymic { get; }
        string Department { get; }
        string Post { get; }
        bool Disabled { get; }
        bool DeletedBySelf { get; }
        string AvatarUrl { get; }
        string ProfileUrl { get; }
        string MobilePhone { get; }
        string InnerPhone { get; }
        string[] Features { get; }
        bool Removed { get; }
        AvatarInfo GetAvatarInfo();
        UserStatus Status { get; }
        bool Inactive();
    }
}
