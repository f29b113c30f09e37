/*
 * Broadcasting task for a SIP bridge, adding a domain URL, bridge options and group labels to the
 * base fields.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

public record SipBridgeTask : BaseTask
{
    public string DomainUrl { get; init; } = null!;
    public SipBridgeOptions Options { get; init; } = null!;
    public IReadOnlyCollection<KeyValuePair<string, string>> GroupLabels { get; init; } = [];
}
