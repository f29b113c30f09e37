
/*
 * Service-level request types. Most extend ServiceNameRequest, which carries the target Service
 * and has an internal constructor, so other assemblies use the concrete subclasses. Adding and
 * removing an admin both use ServiceAdminRequest, which holds a Principal. The user-role requests
 * stand alone and identify users by Guid.
 */
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    public class AddServiceAdminRequest : ServiceAdminRequest
    {
    }

    public class AddServiceRequest : ServiceConfiguration
    {
        /// <summary>
        /// Passes the whole given configuration to ServiceConfiguration's constructor.
        /// </summary>
        public AddServiceRequest(ServiceConfiguration service)
            : base(service)
        {
        }
    }

    public class DeleteServiceRequest : ServiceNameRequest
    {
    }

    public class GetAllServicesRequest
    {
    }

    public class GetServiceAdminsRequest : ServiceNameRequest
    {
    }

    public class GetServiceRequest : ServiceNameRequest
    {
    }

    public class PatchServiceRequest : ServiceNameRequest
    {
        /// <summary>
        /// Redeclares Service with JsonRequired, so Json.NET throws when the value is missing or
        /// null. This property hides, rather than overrides, the inherited
        /// ServiceNameRequest.Service.
        /// </summary>
        [JsonRequired]
        public string Service { get; set; }

        // Use CheckRequest you can't pass null parameters, so new class created
        public CheckAccessModes CheckAccessMode { get; set; }

        /// <summary>
        /// Serialized under the explicit property name "description".
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class RemoveServiceAdminRequest : ServiceAdminRequest
    {
    }

    public class ServiceAdminRequest : ServiceNameRequest
    {
        public Principal Principal { get; set; }
    }

    public class ServiceNameRequest
    {
        internal ServiceNameRequest()
        {
        }

        public string Service { get; set; }
    }

    public class AddRoleToUserRequest
    {
        public System.Guid UserId { get; set; }

        public string Service { get; set; }

        public string Role { get; set; }
    }

    public class DeleteRoleFromUserRequest
    {
        public System.Guid UserId { get; set; }

        public string Service { get; set; }

        public string Role { get; set; }
    }

    public class GetUserServicesRequest
    {
        public System.Guid UserId { get; set; }
    }

    public class SearchUsersInServiceRequest : IPaginationRequest
    {
        public string Service { get; set; }

        public string Role { get; set; }

        public int Skip { get; set; }

        /// <summary>
        /// When the caller sets neither value, paging starts at Skip 0 and takes 100 items.
        /// </summary>
        public int Take { get; set; } = 100;
    }
}
