/*
 * Builds a user permission over PermissionObjects.Everything with a fresh id. A null owner becomes
 * Guid.Empty, and ReadWrite is the default level.
 */
using System;

namespace Portal.Requisites
{
    internal static class PermissionFactory
    {
        public static Permission CreateAdminPermissionForUser(Guid userId, Guid? permissionOwnerId = null, AccessLevel accessLevel = AccessLevel.ReadWrite)
        {
            return new Permission(Guid.NewGuid(), permissionOwnerId ?? Guid.Empty, PermissionSubject.User(userId), PermissionObjects.Everything, accessLevel);
        }
    }
}
