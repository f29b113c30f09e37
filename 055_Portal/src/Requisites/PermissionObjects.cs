/*
 * Describes what a permission covers through three optional parts: a target Id, a GroupId and an
 * object Type. The static factories set fixed combinations of these parts. The extension
 * predicates below read a combination back by testing which parts are null, so each factory's
 * output satisfies exactly one predicate. Equality and hashing compare all three parts by value.
 */
using System;
using Newtonsoft.Json;

namespace Portal.Requisites
{
    public class PermissionObjects
    {
        /// <summary>
        /// All three parts are null. Because equality is by value, any instance built with three
        /// nulls, including one read from JSON, equals this field.
        /// </summary>
        public static readonly PermissionObjects Everything = new PermissionObjects(null, null, null);

        /// <summary>
        /// The constructor is internal, so outside the assembly instances come only from the
        /// factories or from JSON. Combinations no factory makes, such as Id and GroupId both set,
        /// match none of the predicates.
        /// </summary>
        [JsonConstructor]
        internal PermissionObjects(Guid? id, Guid? groupId, PermissionObjectType? type)
        {
            Id = id;
            GroupId = groupId;
            Type = type;
        }

        public static PermissionObjects User(Guid userId)
        {
            return new PermissionObjects(userId, null, PermissionObjectType.User);
        }

        public static PermissionObjects Organization(Guid organizationId)
        {
            return new PermissionObjects(organizationId, null, PermissionObjectType.Organization);
        }

        /// <summary>
        /// Here the group's own id goes into Id, making the group itself the object; UsersInGroup
        /// instead puts it in GroupId, covering the group's members.
        /// </summary>
        public static PermissionObjects UsersGroup(Guid groupId)
        {
            return new PermissionObjects(groupId, null, PermissionObjectType.UsersGroup);
        }

        public static PermissionObjects OrganizationsGroup(Guid groupId)
        {
            return new PermissionObjects(groupId, null, PermissionObjectType.OrganizationsGroup);
        }

        public static PermissionObjects UsersInGroup(Guid groupId)
        {
            return new PermissionObjects(null, groupId, PermissionObjectType.User);
        }

        public static PermissionObjects OrganizationsInGroup(Guid groupId)
        {
            return new PermissionObjects(null, groupId, PermissionObjectType.Organization);
        }

        public static PermissionObjects AllUsers()
        {
            return new PermissionObjects(null, null, PermissionObjectType.User);
        }

        public static PermissionObjects AllOrganizations()
        {
            return new PermissionObjects(null, null, PermissionObjectType.Organization);
        }

        public static PermissionObjects AllUserGroups()
        {
            return new PermissionObjects(null, null, PermissionObjectType.UsersGroup);
        }

        public static PermissionObjects AllOrganizationGroups()
        {
            return new PermissionObjects(null, null, PermissionObjectType.OrganizationsGroup);
        }

        public Guid? Id { get; }
        public Guid? GroupId { get; }
        public PermissionObjectType? Type { get; }

        protected bool Equals(PermissionObjects other)
        {
            // Nullable Equals treats two missing values as equal, so two null Ids match.
            return Id.Equals(other.Id) && GroupId.Equals(other.GroupId) && Type.Equals(other.Type);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Types must match exactly, so a derived-class instance never equals a base instance
            // even when all parts agree.
            if (obj.GetType() != GetType())
                return false;
            return Equals((PermissionObjects)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Nullable GetHashCode gives 0 for a missing value, so Everything hashes to 0. The
                // multiply-by-397 and XOR steps mix the parts, and unchecked lets the
                // multiplication wrap instead of throwing.
                var hashCode = Id.GetHashCode();
                hashCode = (hashCode * 397) ^ GroupId.GetHashCode();
                hashCode = (hashCode * 397) ^ Type.GetHashCode();
                return hashCode;
            }
        }
    }

    public static class PermissionObjectsExtensions
    {
        /// <summary>
        /// Each predicate checks all three parts. For example, UsersInGroup(g), which has no Id,
        /// Type User and GroupId g, passes IsUsersInGroup. It fails IsAllUsers, which needs no
        /// GroupId, and IsUser, which needs an Id.
        /// </summary>
        public static bool IsAllUsers(this PermissionObjects objects)
        {
            return objects.HasNoId() && objects.HasType(PermissionObjectType.User) && objects.HasNoGroupId();
        }

        public static bool IsAllOrganizations(this PermissionObjects objects)
        {
            return objects.HasNoId() && objects.HasType(PermissionObjectType.Organization) && objects.HasNoGroupId();
        }

        public static bool IsAllOrganizationGroups(this PermissionObjects objects)
        {
            return objects.HasNoId() && objects.HasType(PermissionObjectType.OrganizationsGroup) && objects.HasNoGroupId();
        }

        public static bool IsAllUserGroups(this PermissionObjects objects)
        {
            return objects.HasNoId() && objects.HasType(PermissionObjectType.UsersGroup) && objects.HasNoGroupId();
        }

        public static bool IsUser(this PermissionObjects objects)
        {
            return objects.HasId() && objects.HasType(PermissionObjectType.User) && objects.HasNoGroupId();
        }

        public static bool IsOrganization(this PermissionObjects objects)
        {
            return objects.HasId() && objects.HasType(PermissionObjectType.Organization) && objects.HasNoGroupId();
        }

        public static bool IsUsersGroup(this PermissionObjects objects)
        {
            return objects.HasId() && objects.HasType(PermissionObjectType.UsersGroup) && objects.HasNoGroupId();
        }

        public static bool IsOrganizationsGroup(this PermissionObjects objects)
        {
            return objects.HasId() && objects.HasType(PermissionObjectType.OrganizationsGroup) && objects.HasNoGroupId();
        }

        public static bool IsUsersInGroup(this PermissionObjects objects)
        {
            return objects.HasNoId() && objects.HasType(PermissionObjectType.User) && objects.HasGroupId();
        }

        public static bool IsOrganizationsInGroup(this PermissionObjects objects)
        {
            return objects.HasNoId() && objects.HasType(PermissionObjectType.Organization) && objects.HasGroupId();
        }

        /// <summary>
        /// Type must also be null, so AllUsers, which has no Id and no GroupId but does have a
        /// Type, is not everything.
        /// </summary>
        public static bool IsEverything(this PermissionObjects objects)
        {
            return objects.HasNoId() && objects.HasNoType() && objects.HasNoGroupId();
        }

        private static bool HasId(this PermissionObjects objects)
        {
            return objects.Id != null;
        }

        private static bool HasNoId(this PermissionObjects objects)
        {
            return objects.Id == null;
        }

        private static bool HasGroupId(this PermissionObjects objects)
        {
            return objects.GroupId != null;
        }

        private static bool HasNoGroupId(this PermissionObjects objects)
        {
            return objects.GroupId == null;
        }

        private static bool HasType(this PermissionObjects objects, PermissionObjectType type)
        {
            // A null Type never matches any requested type.
            return objects.Type.HasValue && objects.Type.Value == type;
        }

        private static bool HasNoType(this PermissionObjects objects)
        {
            return objects.Type == null;
        }
    }
}
