/*
 * Holds an activation-code error parsed from JSON; CodeStatus and RecipientId map to hyphenated
 * keys, while Message and Code bind by their own names.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Platform.Billing.Client.Errors
{
    internal class ActivationCodeError
    {
        public string Message { get; set; }

        [JsonPropertyName("code-status")]
        public string CodeStatus { get; set; }

        public string Code { get; set; }

        [JsonPropertyName("recipient-id")]
        public string RecipientId { get; set; }
    }
}
