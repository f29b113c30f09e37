// Routes of the requisites service that the request factories use; the users route is the one the
// factories already spell out ("requisites/v1.6/users"), groups sit beside it.
using System;

namespace Portal.Requisites
{
    internal static class RequisitesPaths
    {
        private const string Prefix = "requisites/v1.6/";

        public static string User(Guid userId) => $"{Prefix}users/{userId}";

        public static string UsersGroup(Guid groupId) => $"{Prefix}users/groups/{groupId}";

        public static string GroupOfUsers(Guid groupId) => $"{Prefix}users/groups/{groupId}";

        public static string UsersInGroup(Guid groupId) => $"{Prefix}users/groups/{groupId}/users";

        public static string GroupsOfUser(Guid userId) => $"{Prefix}users/{userId}/groups";

        public static string GroupOfUser(Guid userId, Guid groupId) => $"{Prefix}users/{userId}/groups/{groupId}";
    }
}
