using System;
using System.Text;
using Portal.DataModel.Cerberus;

namespace Portal.Cerberus
{
    /// <summary>
    /// Класс со всеми endpoint-ами Cerberus.
    /// </summary>
    internal class CerberusPaths
    {
        #region Сегменты

        /// <summary>
        /// check-access сегмент Cerberus.
        /// </summary>
        public const string CheckAccessSegment = "check-access";

        /// <summary>
        /// check-operations сегмент Cerberus.
        /// </summary>
        public const string CheckOperationsSegment = "check-operations";

        /// <summary>
        /// check-objects сегмент Cerberus.
        /// </summary>
        public const string CheckObjectsSegment = "check-objects";

        /// <summary>
        /// services сегмент Cerberus.
        /// </summary>
        public const string ServicesSegment = "services";

        /// <summary>
        /// admins сегмент Cerberus.
        /// </summary>
        public const string AdminsSegment = "admins";

        /// <summary>
        /// operations сегмент Cerberus.
        /// </summary>
        public const string OperationsSegment = "operations";

        /// <summary>
        /// roles сегмент Cerberus.
        /// </summary>
        public const string RolesSegment = "roles";

        /// <summary>
        /// constraints сегмент Cerberus.
        /// </summary>
        public const string ConstraintsSegment = "constraints";

        /// <summary>
        /// permissions сегмент Cerberus.
        /// </summary>
        public const string PermissionsSegment = "permissions";

        /// <summary>
        /// objects сегмент Cerberus.
        /// </summary>
        public const string ObjectsSegment = "objects";

        /// <summary>
        /// principals сегмент Cerberus.
        /// </summary>
        public const string PrincipalsSegment = "principals";

        /// <summary>
        /// operations-groups сегмент Cerberus.
        /// </summary>
        public const string OperationsGroupsSegment = "operations-groups";

        /// <summary>
        /// by-name сегмент Cerberus.
        /// </summary>
        public const string ByNameSegment = "by-name";

        #endregion

        #region Название параметров

        /// <summary>
        /// Query parameter names as the service expects them.
        /// </summary>
        public const string ServiceParameterName = "service";
        public const string RoleParameterName = "role";
        public const string TakeParameterName = "take";
        public const string SkipParameterName = "skip";

        /// <summary>
        /// object-name параметр Cerberus.
        /// </summary>
        public const string ObjectNameParameterName = "object-name";

        /// <summary>
        /// principal-id параметр Cerberus.
        /// </summary>
        public const string PrincipalIdParameterName = "principal-id";

        /// <summary>
        /// principal-type параметр Cerberus.
        /// </summary>
        public const string PrincipalTypeParameterName = "principal-type";

        /// <summary>
        /// object параметр Cerberus.
        /// </summary>
        public const string ObjectParameterName = "object";

        /// <summary>
        /// operations-groupparameter Cerberus.
        /// </summary>
        public const string OperationsGroupParameterName = "operations-group";

        /// <summary>
        /// operation параметр Cerberus.
        /// </summary>
        public const string OperationParameterName = "operation";

        /// <summary>
        /// query параметр Cerberus.
        /// </summary>
        public const string QueryParameterName = "query";

        /// <summary>
        /// target параметр Cerberus.
        /// </summary>
        public const string TargetParameterName = "target";

        #endregion

        #region Пути

        /// <summary>
        /// Shared version for the v1 endpoints; the v2 constraint factories build their own paths
        /// with their own versions.
        /// </summary>
        private const string ApiVersion = "v1.6";
        private const string Delimiter = "/";
        private const string Prefix = "cerberus";

        /// <summary>
        /// Базовый путь подсистемы в Cerberus.
        /// </summary>
        public const string BasePath = "cerberus/" + ApiVersion + "/";

        /// <summary>
        /// Путь для /check-access метода Cerberus.
        /// </summary>
        public static string CheckAccess => BasePath + CheckAccessSegment;

        /// <summary>
        /// Путь для /check-operations метода Cerberus.
        /// </summary>
        public static string CheckOperations => BasePath + CheckOperationsSegment;

        /// <summary>
        /// Путь для /check-objects метода Cerberus.
        /// </summary>
        public static string CheckObjects => BasePath + CheckObjectsSegment;

        /// <summary>
        /// Путь для /services метода Cerberus.
        /// </summary>
        public static string GetService(string serviceName)
        {
            // Get, add, patch and delete use the same path and differ only by HTTP verb.
            return ServiceByName(serviceName);
        }

        /// <summary>
        /// Путь для /services метода Cerberus.
        /// </summary>
        public static string GetServicesList => BasePath + ServicesSegment;

        /// <summary>
        /// Путь для /services метода Cerberus.
        /// </summary>
        public static string AddService(string serviceName)
        {
            return ServiceByName(serviceName);
        }

        /// <summary>
        /// Путь для /services метода Cerberus.
        /// </summary>
        public static string PatchService(string serviceName)
        {
            return ServiceByName(serviceName);
        }

        /// <summary>
        /// Путь для /services метода Cerberus.
        /// </summary>
        public static string DeleteService(string serviceName)
        {
            return ServiceByName(serviceName);
        }

        /// <summary>
        /// Example: service "a" and operation "b" give "cerberus/v1.6/services/a/operations/b".
        /// </summary>
        public static string OperationByName(string serviceName, string operationName)
        {
            return ServiceOperations(serviceName) + "/" + operationName;
        }

        /// <summary>
        /// Names are appended as they are, without escaping, so a name containing '/' adds extra
        /// path segments.
        /// </summary>
        private static string ServiceByName(string serviceName, string overrideBasePath = BasePath)
        {
            return overrideBasePath + ServicesSegment + "/" + serviceName;
        }

        /// <summary>
        /// Путь для /services/{service}/operations метода Cerberus.
        /// </summary>
        public static string ServiceOperations(string serviceName)
        {
            return ServiceByName(serviceName) + "/" + OperationsSegment;
        }

        /// <summary>
        /// Путь для /services/{service}/admins метода Cerberus.
        /// </summary>
        public static string ServiceAdmins(string serviceName) =>
            ServiceByName(serviceName) + "/" + AdminsSegment;

        /// <summary>
        /// Путь для /services/{service}/roles/{role} метода Cerberus.
        /// </summary>
        public static string GetRole(string serviceName, string roleName)
        {
            return RoleInServiceByName(serviceName, roleName);
        }

        public static string GetServiceRoles(string serviceName)
        {
            return ServiceByName(serviceName) + "/" + RolesSegment;
        }

        /// <summary>
        /// Путь для /services/{service}/roles/{role} метода Cerberus.
        /// </summary>
        public static string AddRole(string serviceName, string roleName)
        {
            return RoleInServiceByName(serviceName, roleName);
        }

        /// <summary>
        /// Путь для /services/{service}/roles/{role} метода Cerberus.
        /// </summary>
        public static string PatchRole(string serviceName, string roleName)
        {
            return RoleInServiceByName(serviceName, roleName);
        }

        /// <summary>
        /// Путь для /services/{service}/roles/{role} метода Cerberus.
        /// </summary>
        public static string DeleteRole(string serviceName, string roleName)
        {
            return RoleInServiceByName(serviceName, roleName);
        }

        /// <summary>
        /// Example: service "a" and role "r" give "cerberus/v1.6/services/a/roles/r".
        /// </summary>
        private static string RoleInServiceByName(string serviceName, string roleName, string overrideBasePath = BasePath)
        {
            return ServiceByName(serviceName, overrideBasePath) + "/roles/" + roleName;
        }

        public static string RolePermissionsPath(string roleName) => BasePath + RolesSegment + '/' + roleName + '/' + PermissionsSegment;

        /// <summary>
        /// The enum name is lowercased, so PrincipalType.User gives "principals/user/permissions".
        /// </summary>
        public static string PrincipalPermissionsPath(PrincipalType type) =>
            BasePath + PrincipalsSegment + '/' + type.ToString().ToLowerInvariant() + '/' + PermissionsSegment;

        public static string PrincipalCumulativePermissionsPath(PrincipalType type) =>
            BasePath + PrincipalsSegment + '/' + type.ToString().ToLowerInvariant() + "/cumulative-permissions";

        public static string BatchPrincipalPermissionsPath() => BasePath + PrincipalsSegment + "/permissions-batch";

        public static string BatchRolePermissionsPath() => BasePath + RolesSegment + "/permissions-batch";

        /// <summary>
        /// A whole-service area yields "services/{service}/constraints"; otherwise the role's path
        /// is used, for example "services/a/roles/r/constraints".
        /// </summary>
        public static string AllConstraints(ServiceArea area)
        {
            var sb = new StringBuilder();
            sb.Append(area.IsWholeService
                    ? ServiceByName(area.ServiceName)
                    : RoleInServiceByName(area.ServiceName, area.RoleName))
              .Append('/')
              .Append(ConstraintsSegment);
            return sb.ToString();
        }

        public static string Constraint(ServiceArea area, ConstraintType constraintType)
        {
            // The constraint type name is lowercased and appended after the constraints segment.
            string typeString = constraintType.ToString().ToLowerInvariant();
            return AllConstraints(area) + '/' + typeString;
        }

        public static string GetObjectByName(string serviceName)
        {
            // Gives "services/{service}/objects/by-name".
            return ServiceByName(serviceName) + "/" + $"{ObjectsSegment}/{ByNameSegment}";
        }

        public static string ServiceObjects(string serviceName)
        {
            return ServiceByName(serviceName) + "/" + ObjectsSegment;
        }

        /// <summary>
        /// Matches ServiceObjects; the two calls differ only by verb.
        /// </summary>
        public static string AddObject(string serviceName)
        {
            return ServiceByName(serviceName) + "/" + ObjectsSegment;
        }

        public const string SearchPrincipalsWithRoles = BasePath + PrincipalsSegment + "/" + "search-with-roles";

        public const string SearchPrincipalsWithPermissions =
            BasePath + PrincipalsSegment + "/search-with-permissions";

        public static string PrincipalsInService(string service)
        {
            return ServiceByName(service) + '/' + PrincipalsSegment;
        }

        public const string Principals = BasePath + PrincipalsSegment;

        /// <summary>
        /// Example: a user principal gives "cerberus/v1.6/principals/user/roles".
        /// </summary>
        public static string PrincipalRoles(PrincipalType type)
        {
            return BasePath + PrincipalsSegment + '/' + type.ToString().ToLowerInvariant() + "/" + RolesSegment;
        }

        public const string SearchPrincipalByPermittedObjects =
            BasePath + PrincipalsSegment + "/search-with-permitted-objects";

        public const string OperationsGroups = BasePath + OperationsGroupsSegment;

        #endregion
    }
}
