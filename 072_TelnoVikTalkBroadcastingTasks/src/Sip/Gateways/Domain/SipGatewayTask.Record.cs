/*
 * Broadcasting task for a SIP gateway, adding a domain URL, gateway options and group labels to
 * the base fields.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

public record SipGatewayTask : BaseTask
{
    public string DomainUrl { get; init; } = null!;
    public SipGatewayOptions Options { get; init; } = null!;
    public IReadOnlyCollection<KeyValuePair<string, string>> GroupLabels { get; init; } = [];
}
