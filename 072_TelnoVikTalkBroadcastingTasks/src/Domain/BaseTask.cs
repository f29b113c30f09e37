/*
 * Common state for a broadcasting task. Construction stamps both timestamps with the current UTC
 * time, sets the state to ToStart and creates a new GUID session token. After that, only SetState
 * changes State. Subclasses implement Clone to create a retry task that points back to this one
 * through ParentTaskId.
 */
using Backyard.Data;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;

namespace TelnoVik.Talk.Broadcasting.Tasks.Domain
{
    public abstract class BaseTask : IHasPrimaryKey<string>
    {
        protected BaseTask(IReadOnlyCollection<KeyValuePair<string, string>> labels)
        {
            Labels = labels;
            CreatedAt = DateTime.UtcNow;
            LastActivityDate = DateTime.UtcNow;
            State = BroadcastingTaskState.ToStart;
            // Every construction creates a new token, so a retry made by Clone never shares the
            // session token of its parent.
            SessionToken = Guid.NewGuid().ToString();
        }

        public DateTime CreatedAt { get; private set; }
        public string Id { get; private set; } = null!;
        public IReadOnlyCollection<KeyValuePair<string, string>> Labels { get; private set; }
        public DateTime LastActivityDate { get; private set; }
        public int RetriesCount { get; protected set; }
        public string SessionToken { get; private set; }
        public BroadcastingTaskState State { get; private set; }

        public string DomainUrl { get; init; } = null!;
        public string ParentTaskId { get; protected init; } = null!;
        /// <summary>
        /// The clone is a new task. It goes through this constructor again, so it gets new
        /// timestamps, the ToStart state and its own token.
        /// </summary>
        public abstract BaseTask Clone();

        public void SetState(BroadcastingTaskState state)
        {
            State = state;
        }

        public bool? IsArtifactsLoaded { get; init; }
    }
}
