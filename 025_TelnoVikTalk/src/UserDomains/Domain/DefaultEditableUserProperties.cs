/*
 * Two user property type lists. All reads every UserPropertyType value from the enum at runtime,
 * so new members join it. ByUser is a fixed subset of ten.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public static class DefaultEditableUserProperties
{
    public static readonly UserPropertyType[] All = (UserPropertyType[])Enum.GetValues(typeof(UserPropertyType));

    public static readonly UserPropertyType[] ByUser =
    {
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
    };
}
