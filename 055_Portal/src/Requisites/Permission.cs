/*
 * A grant of an access level from a subject to a set of objects, carrying its own id and an owner
 * id. IsAdminPermission picks out grants over everything.
 */
using System;
using Newtonsoft.Json;

namespace Portal.Requisites
{
    [JsonObject(ItemRequired = Required.Always)]
    public class Permission
    {
        public Permission(Guid permissionId, Guid permissionOwnerId, PermissionSubject subject, PermissionObjects objects, AccessLevel accessLevel)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");
            if (objects == null)
                throw new ArgumentNullException("objects");
            // These checks run only in this constructor and in Clone, which calls it; the public
            // setters assign without them.
            if (accessLevel == AccessLevel.None)
                throw new ArgumentException($"Permission can't have '{AccessLevel.None}' access level.", "accessLevel");

            PermissionId = permissionId;
            PermissionOwnerId = permissionOwnerId;
            Subject = subject;
            Objects = objects;
            AccessLevel = accessLevel;
        }

        public Guid PermissionId { get; set; }
        public Guid PermissionOwnerId { get; set; }
        public PermissionSubject Subject { get; set; }
        public PermissionObjects Objects { get; set; }
        public AccessLevel AccessLevel { get; set; }

        public Permission Clone()
        {
            // Subject and Objects are passed by reference, so the clone shares those instances
            // with the source.
            return new Permission(PermissionId, PermissionOwnerId, Subject, Objects, AccessLevel);
        }
    }

    public static class PermissionExtensions
    {
        public static bool IsAdminPermission(this Permission permission, AccessLevel minAccessLevel = AccessLevel.ReadWrite)
        {
            // Compares AccessLevel by enum order against the minimum, which defaults to ReadWrite.
            return permission.Objects.IsEverything() && permission.AccessLevel >= minAccessLevel;
        }
    }
}
