/*
 * Maps the two built-in user role kinds to their string ids and predefined role objects. The id
 * array and type array list the same two roles, user first and anonymous second.
 */
using System;

using TelnoVik.Talk.Permissions.Abstractions.Entities;

namespace TelnoVik.Talk.Permissions.Model
{
    public static class DefaultRoles
    {
        public const string UserRoleId = "default";
        public const string AnonymousUserRoleId = "defaultAnonymousUser";

        public static readonly string[] AllRoleIds =
        {
            UserRoleId,
            AnonymousUserRoleId,
        };

        /// <summary>
        /// Keep this array in the same order as AllRoleIds. Adding a role means extending both
        /// arrays and the switch below.
        /// </summary>
        public static readonly DefaultUserRoleType[] AllDefaultTypes =
        {
            DefaultUserRoleType.DefaultUser,
            DefaultUserRoleType.DefaultAnonymousUser,
        };

        public static PredefinedUserRole GetRoleByType(DefaultUserRoleType defaultUserRoleType)
        {
            // Any value not listed here, including an integer cast to the enum, throws
            // ArgumentOutOfRangeException rather than returning null.
            return defaultUserRoleType switch
                   {
                       DefaultUserRoleType.DefaultUser => PredefinedUserRoles.DefaultUser,
                       DefaultUserRoleType.DefaultAnonymousUser => PredefinedUserRoles.DefaultAnonymousUser,
                       _ => throw new ArgumentOutOfRangeException(nameof(defaultUserRoleType), defaultUserRoleType, "Неизвестный тип дефолтной роли")
                   };
        }
    }
}
