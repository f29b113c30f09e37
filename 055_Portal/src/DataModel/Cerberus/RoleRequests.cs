/*
 * Role request types come in two kinds. Name-based ones extend RoleNameRequest, which adds Role to
 * the inherited Service; body-based ones extend RoleRequest, which carries a BaseRole. Both bases
 * have internal constructors, so outside this assembly only the concrete subclasses can be
 * created.
 */
using Portal.Common.Cerberus;

namespace Portal.DataModel.Cerberus
{
    public class AddRoleRequest : RoleRequest
    {
        public AddRoleRequest(BaseRole role)
            : base(role)
        {
        }
    }

    public class DeleteRoleRequest : RoleNameRequest
    {
    }

    public class GetRoleRequest : RoleNameRequest
    {
    }

    public class GetServiceRolesRequest : ServiceNameRequest
    {
        public GetServiceRolesRequest(string service)
        {
            // A null or empty name throws ArgumentException, but a name made only of whitespace
            // passes.
            if (string.IsNullOrEmpty(service))
            {
                throw new System.ArgumentException("Имя сервиса не может быть пустым", nameof(service));
            }

            Service = service;
        }
    }

    public class PatchRoleRequest : RoleRequest
    {
        public PatchRoleRequest(BaseRole role)
            : base(role)
        {
        }
    }

    public class RoleNameRequest : ServiceNameRequest
    {
        internal RoleNameRequest()
        {
        }

        public string Role { get; set; }
    }

    public class RoleRequest
    {
        internal RoleRequest()
        {
        }

        internal RoleRequest(BaseRole role)
        {
            Role = role;
        }

        public BaseRole Role { get; set; }
    }
}
