/*
 * Wraps SipGatewayOptions in a BaseTask so a SIP gateway call can be stored, labelled and retried
 * like other broadcasting tasks.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

public class SipGatewayTask : BaseTask
{
    public SipGatewayTask(IReadOnlyCollection<KeyValuePair<string, string>> labels, SipGatewayOptions options)
        : base(labels)
    {
        Options = options;
    }

    [UsedAsBsonConstructor]
    private SipGatewayTask()
        : base(Array.Empty<KeyValuePair<string, string>>())
    {
    }

    public SipGatewayOptions Options { get; private set; }

    /// <summary>
    /// Builds the retry task. It keeps every label except "host.id", reuses the same Options
    /// instance, points ParentTaskId at this task and adds one to the retry count. For example,
    /// RetriesCount 2 becomes 3.
    /// </summary>
    public override BaseTask Clone()
    {
        return new SipGatewayTask(Labels
                                      .Where(s => s.Key != "host.id")
                                      .ToArray(),
                                  Options)
            {
                ParentTaskId = Id,
                DomainUrl = DomainUrl,
                RetriesCount = RetriesCount + 1
            };
    }
}
