/*
 * SIP bridge broadcasting task that holds its SipBridgeOptions and can produce a retry copy of
 * itself.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

public class SipBridgeTask : BaseTask
{
    /// <summary>
    /// Parameterless constructor marked for BSON use; it gives the base an empty label set.
    /// </summary>
    [UsedAsBsonConstructor]
    private SipBridgeTask()
        : base([])
    {
    }

    public SipBridgeTask(
        IReadOnlyCollection<KeyValuePair<string, string>> labels,
        SipBridgeOptions options)
        : base(labels)
    {
        Options = options;
    }

    public SipBridgeOptions Options { get; private set; } = null!;

    /// <summary>
    /// The retry copy drops the host.id label, so it is not bound to the previous host. It links
    /// back through ParentTaskId, keeps DomainUrl and Options, and increments RetriesCount.
    /// </summary>
    public override BaseTask Clone()
    {
        var labels = Labels
            .Where(s => s.Key != "host.id")
            .ToArray();
        return new SipBridgeTask(labels, Options)
        {
            ParentTaskId = Id,
            DomainUrl = DomainUrl,
            RetriesCount = RetriesCount + 1,
        };
    }
}
