/*
 * Holds the relative URL paths and query parameter names for the Cerberus API, grouped by resource
 * into nested static classes. Most paths are constants or concatenations rooted at BasePath, so
 * changing ApiVersion moves them all together. The V2_1 class and the members ending in V2_0
 * hard-code older versions and do not follow it. Helpers build on each other: role paths are built
 * on service paths, so a change to one segment carries into every path built from it.
 */
using System;
using Portal.DataModel.Cerberus;

namespace Portal.CerberusV2
{
    internal class CerberusPaths
    {
        /// <summary>
        /// Evaluates to "cerberus/v2.2/" with a trailing slash, so every member appends segments
        /// without a leading slash. C# resolves const references whatever their declaration order,
        /// which is why ApiVersion can come after this line.
        /// </summary>
        private const string BasePath = "cerberus/" + ApiVersion + "/";
        private const string ApiVersion = "v2.2";
        private const string Delimiter = "/";
        private const string Prefix = "cerberus";

        /// <summary>
        /// Paths for integrations; every id-based helper nests under pandora-resource.
        /// </summary>
        public static class Integrations
        {
            public const string Collection = BasePath + "integrations";
            public const string WithPandoraResource = BasePath + "integrations/pandora-resource";
            public const string SearchByCerberusId = BasePath + "integrations/by-cerberus-id";
            public const string SearchByTypes = BasePath + "integrations/by-types";

            /// <summary>
            /// Example: id "abc" gives "cerberus/v2.2/integrations/pandora-resource/abc"; the id is
            /// appended as given, with no escaping.
            /// </summary>
            public static string PandoraResourceWithId(string id) =>
                WithPandoraResource + Delimiter + id;

            public static string Operations(string id) =>
                PandoraResourceWithId(id) + "/operations";

            /// <summary>
            /// Example: id "abc" gives "cerberus/v2.2/integrations/pandora-resource/abc/roles".
            /// </summary>
            public static string Roles(string id) =>
                PandoraResourceWithId(id) + "/roles";

            /// <summary>
            /// Same layout pinned to v2.1; these strings do not change with ApiVersion, and only
            /// Delimiter is shared with the outer class.
            /// </summary>
            [Obsolete]
            public static class V2_1
            {
                [Obsolete]
                public const string Collection = "cerberus/v2.1/integrations";
                [Obsolete]
                public const string WithPandoraResource = "cerberus/v2.1/integrations/pandora-resource";
                [Obsolete]
                public static string PandoraResourceWithId(string id) =>
                    WithPandoraResource + Delimiter + id;
                [Obsolete]
                public static string Operations(string id) =>
                    PandoraResourceWithId(id) + "/operations";
            }
        }

        public static class Services
        {
            private const string ServicesSegment = "services";
            private const string OperationsSegment = "operations";
            private const string AdminsSegment = "admins";

            /// <summary>
            /// GetService, AddService, PatchService and DeleteService all return the same
            /// ServiceByName path; nothing in the path tells them apart.
            /// </summary>
            public static string GetService(string serviceName) =>
                ServiceByName(serviceName);

            /// <summary>
            /// A read-only property rather than a method, yielding "cerberus/v2.2/services" with no
            /// trailing slash.
            /// </summary>
            public static string GetServicesList => BasePath + ServicesSegment;

            public static string AddService(string serviceName) =>
                ServiceByName(serviceName);

            public static string PatchService(string serviceName) =>
                ServiceByName(serviceName);

            public static string DeleteService(string serviceName) =>
                ServiceByName(serviceName);

            /// <summary>
            /// Example: service "svc" and operation "op" give
            /// "cerberus/v2.2/services/svc/operations/op".
            /// </summary>
            public static string OperationByName(string serviceName, string operationName) =>
                ServiceOperations(serviceName) + Delimiter + operationName;

            /// <summary>
            /// overrideBasePath roots the path at another prefix. No delimiter is inserted before
            /// "services", so an override must end with a slash as BasePath does.
            /// </summary>
            public static string ServiceByName(string serviceName, string overrideBasePath = BasePath) =>
                overrideBasePath + ServicesSegment + Delimiter + serviceName;

            public static string ServiceOperations(string serviceName) =>
                ServiceByName(serviceName) + Delimiter + OperationsSegment;

            public static string ServiceAdmins(string serviceName) =>
                ServiceByName(serviceName) + Delimiter + AdminsSegment;
        }

        public static class Assignments
        {
            /// <summary>
            /// The enum member name is lower-cased with the invariant culture, giving
            /// "cerberus/v2.2/principals/&lt;name&gt;/roles"; renaming an enum member therefore
            /// changes the URL.
            /// </summary>
            public static string PrincipalRoles(PrincipalType type) => 
                BasePath + "principals" + Delimiter + type.ToString().ToLowerInvariant() + Delimiter + "roles";
        }

        public static class Roles
        {
            private const string RolesSegment = "roles";
            private const string SearchByPrefix = "search-by-prefix";

            public static string GetRole(string serviceName, string roleName) =>
                RoleInServiceByName(serviceName, roleName);

            /// <summary>
            /// Example: service "svc" gives "cerberus/v2.2/services/svc/roles".
            /// </summary>
            public static string GetServiceRoles(string serviceName) =>
                Services.ServiceByName(serviceName) + Delimiter + RolesSegment;

            public static string AddRole(string serviceName, string roleName) =>
                RoleInServiceByName(serviceName, roleName);

            public static string PatchRole(string serviceName, string roleName) =>
                RoleInServiceByName(serviceName, roleName);

            public static string DeleteRole(string serviceName, string roleName) =>
                RoleInServiceByName(serviceName, roleName);

            /// <summary>
            /// Not scoped to a service: resolves to
            /// "cerberus/v2.2/roles/search-with-permitted-objects".
            /// </summary>
            public const string WithPermittedObjects = BasePath + RolesSegment + Delimiter + "search-with-permitted-objects";

            /// <summary>
            /// Example: service "svc" gives "cerberus/v2.2/services/svc/roles/search-by-prefix".
            /// </summary>
            public static string SearchRoleByPrefix(string serviceName) => 
                GetServiceRoles(serviceName) + Delimiter + SearchByPrefix;

            public const string PrefixToQuery = "prefix";

            /// <summary>
            /// Shared by the four role helpers above. With the default base, service "svc" and role
            /// "r" give "cerberus/v2.2/services/svc/roles/r".
            /// </summary>
            private static string RoleInServiceByName(string serviceName, string roleName, string overrideBasePath = BasePath)
            {
                return Services.ServiceByName(serviceName, overrideBasePath) + Delimiter + RolesSegment + Delimiter + roleName;
            }
        }

        public static class Check
        {
            /// <summary>
            /// Ends in a slash so the constants below can append bare segment names.
            /// </summary>
            private const string CheckPath = BasePath + "check/";

            public const string Roles = CheckPath + "roles";
            public const string Objects = CheckPath + "objects";
            /// <summary>
            /// Resolves to "cerberus/v2.2/check/objects/all".
            /// </summary>
            public const string ObjectsAll = Objects + "/all";
            public const string Constraints = CheckPath + "constraints";
            /// <summary>
            /// Pinned to v2.0 and not derived from BasePath, unlike Constraints just above.
            /// </summary>
            public const string ConstraintsV2_0 = "cerberus/v2.0/check/constraints";
        }

        public static class Constraints
        {
            public const string Auth = BasePath + "constraints/auth";
            /// <summary>
            /// Also pinned to v2.0, independent of ApiVersion.
            /// </summary>
            public const string AuthV2_0 = "cerberus/v2.0/constraints/auth";
        }

        public static class Objects
        {
            public const string Collection = BasePath + "objects";
            public const string SearchByPrefix = Collection + "/search-by-prefix";
            public const string SearchChildren = Collection + "/search-children";
        }

        public static class OperationsGroups
        {
            public const string OperationsGroupsPath = BasePath + "operations-groups";
        }

        /// <summary>
        /// Query-string parameter names, not path segments; the assignments factory passes Service
        /// and PrincipalId to AppendToQuery.
        /// </summary>
        public static class Parameters
        {
            public const string Service = "service";
            public const string Role = "role";
            public const string Name = "name";
            public const string PrincipalId = "principal-id";
            public const string PrincipalType = "principal-type";
            public const string CerberusTargetId = "cerberus-target-id";
            public const string CerberusTargetType = "cerberus-target-type";
            public const string ExternalTarget = "external-target-type";
            public const string Query = "query";
            public const string Take = "take";
            public const string Skip = "skip";
            public const string HierarchyLevel = "hierarchy-level";
            public const string ChildPrefix = "child-prefix";
            public const string PrincipalTypeRestrictions = "principal-type-restrictions";
            public const string Target = "target";
            public const string OperationsGroup = "operations-group";
        }

        public static class Permissions
        {
            public const string ForRole = BasePath + "permissions/role";
            public const string ForRoleBatch = BasePath + "permissions/role/batch";
            public const string ForPrincipal = BasePath + "permissions/principal";
            public const string ForPrincipalBatch = BasePath + "permissions/principal/batch";
            public const string ForPrincipalCumulative = BasePath + "permissions/principal/cumulative";
        }

        /// <summary>
        /// Search and count endpoints over principals, each a fixed path under BasePath.
        /// </summary>
        public static class Principals
        {
            public const string WithAssignments = BasePath + "principals/search-with-roles";
            public const string ByQuery = BasePath + "principals/search-by-query";
            public const string WithPermissions = BasePath + "principals/search-with-permissions";
            public const string WithPermittedObjects = BasePath + "principals/search-with-permitted-objects";

            public const string SearchWithRights = BasePath + "principals/search-in-service";
            public const string CountWithRights = BasePath + "principals/count-in-service";
        }
    }
}
