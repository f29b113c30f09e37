using Portal.DataModel;
using Portal.DataModel.Cerberus;
using Portal.DataModel.Cerberus.Entities;

namespace Portal.Common.Cerberus
{
    /// <summary>
    /// A request that sets permissions (Update holds the change).
    /// </summary>
    public interface ISetPermissionsRequest
    {
        PermissionUpdate Update { get; }
    }

    /// <summary>
    /// A permissions request that names the object they are set on.
    /// </summary>
    public interface ISetPermissionsByObjectNameRequest
    {
        string ObjectName { get; }
    }

    /// <summary>
    /// Search for principals holding a permission in a service, optionally on one object and of one
    /// principal type; subclasses add the operation, operations group or job.
    /// </summary>
    public class SearchPrincipalsWithPermissionRequest : ServiceNameRequest, IPaginationRequest
    {
        public string Object { get; set; }

        public PrincipalType? Type { get; set; }

        public int Skip { get; set; }

        public int Take { get; set; } = 100;
    }
}
