/*
 * Recording-specific task that stores the recorder id and its options. The private constructor
 * starts with empty labels and is marked for BSON construction. Clone builds the retry task,
 * keeping the recorder id and the options.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain
{
    public class RecordingTask : BaseTask
    {
        [UsedAsBsonConstructor]
        private RecordingTask() : base(Array.Empty<KeyValuePair<string, string>>())
        {
        }

        public RecordingTask(string recorderId, IReadOnlyCollection<KeyValuePair<string, string>> labels, RecordingOptions options)
            : base(labels)
        {
            RecorderId = recorderId;
            Options = options;
        }

        public RecordingOptions Options { get; private set; }
        public string RecorderId { get; private set; }

        public override BaseTask Clone()
        {
            // The retry drops the "host.id" label and links ParentTaskId to this task. It raises
            // RetriesCount by one, so a task with RetriesCount 2 gives a clone with 3.
            return new RecordingTask(RecorderId,
                Labels.Where(s => s.Key != "host.id").ToArray(),
                Options)
                {
                    ParentTaskId = Id,
                    DomainUrl = DomainUrl,
                    RetriesCount = RetriesCount + 1
                };
        }
    }
}
