/*
 * Stores recording tasks through the base broadcasting repository and adds queries specific to
 * recordings. Tasks are created here with their domain URL set. State checks match on RecorderId,
 * so they cover a root task and all its clones. Another method maps a task id back to the
 * recording.
 */
using Microsoft.Extensions.Logging;

using Backyard.Data.MongoDb;
using Backyard.Data.Extensions;

using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings
{
    public class RecordingTasksRepository : BroadcastingTaskRepository<RecordingTask>, IRecordingTasksRepository
    {
        public RecordingTasksRepository(
            IExtendedRepository<RecordingTask> repository,
            ILogger<RecordingTasksRepository> logger)
            : base(repository, logger)
        {
        }

        public async Task<RecordingTask> CreateRecordingTask(
            string recordingId,
            string domainUrl,
            IReadOnlyCollection<KeyValuePair<string, string>> labels,
            RecordingOptions options,
            CancellationToken token = default)
        {
            // The recordingId argument is stored as the task's RecorderId, and every state query
            // below filters on that field.
            var task = new RecordingTask(recordingId, labels, options)
                {
                    DomainUrl = domainUrl
                };

            await ExtendedRepository.AddAsync(task, token).ConfigureAwait(false);

            // The task id is logged only after AddAsync has completed.
            Logger.LogDebug("Создана задача {taskId}", task.Id);

            return task;
        }

        /// <summary>
        /// Looks at every task of a recording, its root and the retries cloned from it, so a
        /// running retry of a failed root counts.
        /// </summary>
        public async Task<bool> IsTaskRunning(string recordingId)
        {
            var task = await ExtendedRepository
                      .GetAll()
                      .FirstOrDefaultAsync(x => x.RecorderId == recordingId && x.State == BroadcastingTaskState.InProgress).ConfigureAwait(false);

            // Only a task in progress is found; none yields false.
            return task != null;
        }

        public async Task<bool> IsTaskCancelled(string recordingId)
        {
            // Returns true as soon as any task of the recording, root or retry, is in the Canceled
            // state.
            var task = await ExtendedRepository
                      .GetAll()
                      .FirstOrDefaultAsync(x => x.RecorderId == recordingId && x.State == BroadcastingTaskState.Canceled).ConfigureAwait(false);

            return task != null;
        }

        public async Task<string?> GetRecordingId(string broadcastingTaskId)
        {
            var task = await ExtendedRepository
                      .GetById(broadcastingTaskId);

            // Gives null when no task with the given id is found, otherwise that task's
            // RecorderId.
            return task?.RecorderId;
        }
    }
}
