/*
 * Read-only view of a registered user's profile, flags and phones, with avatar info and an
 * Inactive check whose rule is left to implementers. Status is nullable and may have no value.
 */
namespace TelnoVik.Talk.Platform.Users.Domain;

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
    UserStatus? Status { get; }
    bool Inactive();
}
