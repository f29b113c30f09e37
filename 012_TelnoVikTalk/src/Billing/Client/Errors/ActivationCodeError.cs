/*
 * Error body of a failed code activation. Two properties use hyphenated JSON names, and the others
 * use their own names.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Billing.Client.Errors;

internal class ActivationCodeError
{
    public string Message { get; set; }

    [JsonPropertyName("code-status")]
    public string CodeStatus { get; set; }

    public string Code { get; set; }

    [JsonPropertyName("recipient-id")]
    public string RecipientId { get; set; }
}
