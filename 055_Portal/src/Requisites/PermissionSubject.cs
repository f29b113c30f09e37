/*
 * Identifies who holds a permission, either a single user or the users of a group, each keyed by
 * one Guid. AsObject turns a subject into the matching PermissionObjects, so the same party can be
 * used as a permission target.
 */
using System;

namespace Portal.Requisites
{
    public class PermissionSubject
    {
        public PermissionSubject(Guid id, PermissionSubjectType type)
        {
            Id = id;
            Type = type;
        }

        public static PermissionSubject User(Guid userId)
        {
            return new PermissionSubject(userId, PermissionSubjectType.User);
        }

        public static PermissionSubject UsersInGroup(Guid groupId)
        {
            // The group's id is stored in Id; only Type tells this subject apart from a user
            // subject.
            return new PermissionSubject(groupId, PermissionSubjectType.UsersInGroup);
        }

        public Guid Id { get; }
        public PermissionSubjectType Type { get; }

        protected bool Equals(PermissionSubject other)
        {
            return Id.Equals(other.Id) && Type == other.Type;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((PermissionSubject)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The Id hash is scaled by 397 and XORed with the enum's underlying int value;
                // unchecked lets the product wrap.
                return (Id.GetHashCode() * 397) ^ (int)Type;
            }
        }
    }

    public static class PermissionSubjectExtensions
    {
        public static PermissionObjects AsObject(this PermissionSubject subject)
        {
            switch (subject.Type)
            {
                case PermissionSubjectType.User:
                    return PermissionObjects.User(subject.Id);
                case PermissionSubjectType.UsersInGroup:
                    // The subject's Id becomes the objects' GroupId, because
                    // PermissionObjects.UsersInGroup stores it there. Any other Type throws
                    // ArgumentOutOfRangeException.
                    return PermissionObjects.UsersInGroup(subject.Id);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
