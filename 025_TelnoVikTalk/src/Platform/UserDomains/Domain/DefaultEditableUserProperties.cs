/*
 * All holds every UserPropertyType value, read once when the type is first used. ByUser is a fixed
 * subset of ten of those values.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public static class DefaultEditableUserProperties
{
    public static readonly UserPropertyType[] All = Enum.GetValues<UserPropertyType>();

    public static readonly UserPropertyType[] ByUser =
    [
        UserPropertyType.AvatarUrl,
        UserPropertyType.Firstname,
        UserPropertyType.InnerPhone,
        UserPropertyType.MobilePhone,
        UserPropertyType.TownPhone,
        UserPropertyType.Patronymic,
        UserPropertyType.Post,
        UserPropertyType.ProfileUrl,
        UserPropertyType.Surname,
        UserPropertyType.Department
    ];
}
