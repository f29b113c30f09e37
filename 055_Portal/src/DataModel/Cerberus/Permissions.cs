/*
 * Request types for reading and setting permissions and for searching principals. Batch requests
 * wrap their principals or role names in get-only batch objects that are filled once through the
 * constructor. The V1 setters derive from ServiceNameRequest or RoleNameRequest and carry a
 * PermissionUpdate, and their object-name variants add an ObjectName. These setters are marked
 * Obsolete in favor of SetPermissionsRequestV2, which stands alone with its own Service, a
 * recipient, a target and a PermissionUpdateV2.
 */
using System;
using System.Collections.Generic;

using Portal.Common.Cerberus;
using Portal.DataModel.Cerberus.Entities;

using Newtonsoft.Json;
using Vostok.Json.Converters;

namespace Portal.DataModel.Cerberus
{
    public class BatchPrincipalPermissionsRequest : ServiceNameRequest
    {
        public PrincipalsBatch Principals { get; set; }
    }

    public class  PrincipalsBatch
    {
        /// <summary>
        /// The list is stored exactly as given, so passing null yields a batch whose Principals is
        /// null.
        /// </summary>
        public PrincipalsBatch(List<Principal> principals)
        {
            Principals = principals;
        }

        public List<Principal> Principals { get; }
    }

    public class BatchRolePermissionsRequest : ServiceNameRequest
    {
        public RolesBatch Roles { get; set; }
    }

    public class RolesBatch
    {
        /// <summary>
        /// Roles has no setter, so this constructor is the only way to fill it.
        /// </summary>
        public RolesBatch(List<string> roles)
        {
            Roles = roles;
        }

        public List<string> Roles { get; }
    }

    public class GetPermissionsRequest : RoleNameRequest
    {
    }

    public class GetPrincipalPermissionsRequest : ServiceNameRequest
    {
        public Principal Principal { get; set; }
    }

    [Obsolete("Используйте SetPermissionsRequestV2. Jobs были переименованы в OperationsGroup")]
    public class SetPermissionByObjectNameRequest : SetPermissionsRequest, ISetPermissionsByObjectNameRequest
    {
        public string ObjectName { get; set; }
    }

    [Obsolete("Используйте SetPermissionsRequestV2. Jobs были переименованы в OperationsGroup")]
    public abstract class SetPermissionsRequest : RoleNameRequest, ISetPermissionsRequest
    {
        public PermissionUpdate Update { get; set; }
    }

    public class SetPermissionsRequestV2
    {
        public string Service { get; set; }

        /// <summary>
        /// Recipient and Target are interface types, and Json.NET cannot create an interface
        /// instance by itself when reading this request.
        /// </summary>
        public IPermittee Recipient { get; set; }

        public IPermissionTarget Target { get; set; }

        public PermissionUpdateV2 Update { get; set; }
    }

    [Obsolete("Используйте SetPermissionsRequestV2. Jobs были переименованы в OperationsGroup")]
    public class SetPrincipalPermissionsByObjectNameRequest : SetPrincipalPermissionsRequest, ISetPermissionsByObjectNameRequest
    {
        public string ObjectName { get; set; }
    }

    [Obsolete("Используйте SetPermissionsRequestV2. Jobs были переименованы в OperationsGroup")]
    public class SetPrincipalPermissionsRequest : ServiceNameRequest, ISetPermissionsRequest
    {
        public Principal Principal { get; set; }
        public PermissionUpdate Update { get; set; }
    }

    [Obsolete("Используйте SetPermissionsRequestV2. Jobs были переименованы в OperationsGroup")]
    public class SetServicePermissionsRequest : SetPermissionsRequest
    {
    }

    public class SearchPrincipalsByQueryRequest
    {
        public string SearchQuery { get; set; }
        [JsonConverter(typeof(EnumConverter))]
        public List<PrincipalType> PrincipalTypes { get; set; }
        public string Service { get; set; }
    }

    /// <summary>
    /// Adds an operations group name to the fields inherited from
    /// SearchPrincipalsWithPermissionRequest.
    /// </summary>
    public class SearchPrincipalsWithOperationsGroupPermissionRequest
        : SearchPrincipalsWithPermissionRequest
    {
        public string OperationsGroup { get; set; }
    }
}
