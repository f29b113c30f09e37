/*
 * Holds the two shared role definitions, one for space users and one for anonymous users. Each
 * role is tied to its DefaultRoles id and marked as visible to clients.
 */
using TelnoVik.Talk.Permissions.Abstractions.Entities;

namespace TelnoVik.Talk.Permissions.Model
{
    /// <summary>
    /// The predefined roles that DefaultRoles hands out by their default type.
    /// </summary>
    public static class PredefinedUserRoles
    {
        /// <summary>
        /// These are static shared instances, so every reader gets the same object.
        /// </summary>
        public static readonly PredefinedUserRole DefaultUser = new PredefinedUserRole
        {
            RoleId = DefaultRoles.UserRoleId,
            Title = "Пользователь",
            Description = "Роль по умолчанию для пользователей пространства",
            ClientVisible = true,
        };

        public static readonly PredefinedUserRole DefaultAnonymousUser = new PredefinedUserRole
        {
            RoleId = DefaultRoles.AnonymousUserRoleId,
            Title = "Анонимный пользователь",
            Description = "Роль по умолчанию для анонимных пользователей",
            ClientVisible = true,
        };
    }
}
