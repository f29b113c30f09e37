/*
 * Builds relative URL paths for the authorizator service. Object paths nest under
 * authorizator/v1.1/{objectId}, subject paths under authorizator/v1.1/permissions/{subjectId}, and
 * the event paths stand apart without the base prefix.
 */
using Portal.DataModel.Authorizator;

namespace Portal.Authorizator
{
    internal static class AuthorizatorPaths
    {
        public const string ApiVersion = "v1.1";
        public const string BasePath = "authorizator";
        /// <summary>
        /// Event paths carry their own version segment and no authorizator prefix.
        /// </summary>
        public const string BindingEvent = "news/v1/binding";
        public const string ACLEvent = "news/v1/acl";

        public static string Object(Identifier objectId) => $"{BasePath}/{ApiVersion}/{objectId}";
        public static string Binding(Identifier objectId, Identifier containerId) => $"{Object(objectId)}/bindings/{containerId}";
        public static string Bindings(Identifier objectId) => $"{Object(objectId)}/bindings";
        public static string Permissions(Identifier objectId) => $"{Object(objectId)}/permissions";
        /// <summary>
        /// Object first, subject second: Permission(o, s) gives
        /// authorizator/v1.1/{o}/permissions/{s}.
        /// </summary>
        public static string Permission(Identifier objectId, Identifier subjectId) => $"{Object(objectId)}/permissions/{subjectId}";
        public static string AdminPermissions(Identifier subjectId) => $"{BasePath}/{ApiVersion}/permissions/{subjectId}/admin";
        public static string AllAdminPermissions(Identifier subjectId) => $"{BasePath}/{ApiVersion}/permissions/{subjectId}/alladmin";
        public static string AllPermissions(Identifier subjectId) => $"{BasePath}/{ApiVersion}/permissions/{subjectId}";
        /// <summary>
        /// This and Admins spell the prefix as a literal, so changing BasePath or ApiVersion does
        /// not change them.
        /// </summary>
        public static string Permissions() => "authorizator/v1.1/permissions";
        public static string Migration(Identifier objectId, Identifier newObjectId) => $"{Object(objectId)}/migrateTo/{newObjectId}";
        public static string Admins() => "authorizator/v1.1/permissions/admins";
    }
}
