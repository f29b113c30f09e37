/*
 * Broadcasting task for a SIP relay, adding a domain URL, relay options and group labels to the
 * base fields.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

public record RelayTask : BaseTask
{
    public string DomainUrl { get; init; } = null!;
    public RelayOptions Options { get; init; } = null!;
    public IReadOnlyCollection<KeyValuePair<string, string>> GroupLabels { get; init; } = [];
}
