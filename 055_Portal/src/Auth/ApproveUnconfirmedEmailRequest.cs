/*
 * A mutable email-and-code pair for confirming an address, with an optional IP tagged
 * JsonIgnoreIfNull.
 */
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;

namespace Portal.Auth
{
    public class ApproveUnconfirmedEmailRequest
    {
        public string Email { get; set; }

        public string Code { get; set; }

        [JsonIgnoreIfNull]
        public string IpAddress { get; set; }
    }
}
