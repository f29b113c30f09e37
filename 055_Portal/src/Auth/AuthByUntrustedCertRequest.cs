/*
 * Request body with a required certificate and an optional confirming certificate. Class-level
 * attributes mark the whole object as a required body. IsFree and SessionId have private setters
 * and JsonIgnore, and ToString prints all four values, with certificate bytes as Base64.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Portal.DataModel.RequestBuilding;
using Newtonsoft.Json;

namespace Portal.Auth
{
    [JsonObject]
    [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
    public class AuthByUntrustedCertRequest
    {
        /// <summary>
        /// Required.Always makes Newtonsoft fail when this property is missing or null in incoming
        /// JSON.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public byte[] Certificate { get; set; }

        [JsonProperty] public byte[] ConfirmCertificate { get; set; }

        [JsonIgnore]
        public bool IsFree { get; private set; }

        [JsonIgnore]
        public string SessionId { get; private set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("Certificate: ");
            sb.Append(System.Convert.ToBase64String(Certificate));
            sb.Append(", ConfirmCertificate: ");
            // ConfirmCertificate is optional, so a null one appends nothing after its label
            // instead of Base64 text.
            sb.Append(ConfirmCertificate == null ? null : System.Convert.ToBase64String(ConfirmCertificate));
            sb.Append($", {nameof(IsFree)}: {IsFree}, ");
            sb.Append("SessionId: ");
            sb.Append(SessionId);

            return sb.ToString();
        }
    }
}
