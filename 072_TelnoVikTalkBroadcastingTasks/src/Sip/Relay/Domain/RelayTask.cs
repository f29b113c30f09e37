/*
 * Wraps RelayOptions in a BaseTask so a room relay can be stored, labelled and retried like other
 * broadcasting tasks.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

public class RelayTask : BaseTask
{
    public RelayTask(IReadOnlyCollection<KeyValuePair<string, string>> labels, RelayOptions options)
        : base(labels)
    {
        Options = options;
    }

    [UsedAsBsonConstructor]
    private RelayTask()
        : base(Array.Empty<KeyValuePair<string, string>>())
    {
    }

    public RelayOptions Options { get; private set; }

    /// <summary>
    /// Copies the task for a retry. It drops the "host.id" label, reuses the same Options, links
    /// ParentTaskId to this Id and raises RetriesCount by one.
    /// </summary>
    public override BaseTask Clone()
    {
        return new RelayTask(Labels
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
