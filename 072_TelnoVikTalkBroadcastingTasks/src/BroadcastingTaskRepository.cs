/*
 * Stores broadcast tasks in MongoDB through an extended repository and moves them through their
 * states: ToStart, Reserved, Created, InProgress, and the end states Error, Canceled and
 * Completed. Workers claim a ToStart task with ReserveTask, start it with StartTask, keep it alive
 * with Heartbeat, and later change its state with UpdateTaskState. Retries either reset a task in
 * place with MoveToStartTask or, in RetryTask, clone it into a new document. Most state changes
 * are a single filtered update. Heartbeats whose labels are all already stored are instead queued
 * in BatchingProcessor, which calls CommitChanges to stamp LastActivityDate for many session
 * tokens in one write.
 */
using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using MongoDB.Bson;
using MongoDB.Driver;

using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Tasks;

public class BroadcastingTaskRepository<TBroadcastingTask>
    : IBroadcastingTaskRepository<TBroadcastingTask>, IAsyncDisposable
    where TBroadcastingTask : BaseTask
{
    /// <summary>
    /// Protected so that derived repositories can log with the same category and reach the same
    /// collection.
    /// </summary>
    protected readonly ILogger<BroadcastingTaskRepository<TBroadcastingTask>> Logger;
    protected readonly IExtendedRepository<TBroadcastingTask> ExtendedRepository;

    /// <summary>
    /// Passed to BatchingProcessor as its interval, so queued heartbeats reach LastActivityDate
    /// only when a batch is committed, not at the moment they arrive.
    /// </summary>
    private readonly TimeSpan _updateInterval = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Queues session tokens from Heartbeat and flushes them through CommitChanges. It belongs to
    /// this instance and is released in DisposeAsync.
    /// </summary>
    internal readonly DbEntitiesBatchingProcessor<string> BatchingProcessor;

    public BroadcastingTaskRepository(IExtendedRepository<TBroadcastingTask> extendedRepository,
                                      ILogger<BroadcastingTaskRepository<TBroadcastingTask>> logger)
    {
        Logger = logger;
        ExtendedRepository = extendedRepository;
        BatchingProcessor = new DbEntitiesBatchingProcessor<string>(CommitChanges, _updateInterval, true, logger);
    }
    
    /// <summary>
    /// Sets Canceled by id with no check on the current state, so a task can be canceled from any
    /// state, including Completed or Error. Returns whatever FindOneAndUpdate yields, or null when
    /// no document has that id.
    /// </summary>
    public async Task<TBroadcastingTask?> CancelTask(string taskId, CancellationToken token = default)
    {
        Logger.LogTrace("Отмена задачи {taskId}", taskId);

        var updateDefinition = Builders<TBroadcastingTask>.Update
                                                          .Set(i => i.State, BroadcastingTaskState.Canceled);

        var oldTask = await ExtendedRepository.FindOneAndUpdate(Builders<TBroadcastingTask>.Filter.Eq(i => i.Id, taskId),
                                                                updateDefinition,
                                                                null,
                                                                null,
                                                                token);
        return oldTask;
    }

    public async Task<TBroadcastingTask?> MoveToErrorTask(string taskId, CancellationToken token = default)
    {
        Logger.LogTrace("Перенос задачи в ошибку {taskId}", taskId);

        // CurrentDate has the server stamp LastActivityDate in the same update that sets the Error
        // state.
        var updateDefinition = Builders<TBroadcastingTask>.Update.Set(x => x.State, BroadcastingTaskState.Error)
                                                          .CurrentDate(i => i.LastActivityDate);
        return await ExtendedRepository.FindOneAndUpdate(Builders<TBroadcastingTask>.Filter.Eq(i => i.Id, taskId),
                                                         updateDefinition,
                                                         null,
                                                         null,
                                                         token);
    }

    /// <summary>
    /// Returns false when no task has this session token or the task is not Created or InProgress.
    /// Otherwise it either queues a deferred activity stamp or writes the stamp and the labels at
    /// once.
    /// </summary>
    public async Task<bool> Heartbeat(string sessionToken,
                                      IReadOnlyCollection<KeyValuePair<string, string>> labels,
                                      CancellationToken token = default)
    {
        Logger.LogTrace("Попытка обновить дату последней активности в задаче {taskId}", sessionToken);

        var oldTask = await GetTaskBySessionToken(sessionToken);

        if (oldTask == null || oldTask.State is not (BroadcastingTaskState.Created or BroadcastingTaskState.InProgress))
        {
            return false;
        }

        // ContainsNewLabels returns true when every incoming label already exists on the task, and
        // also when labels is empty. In that case nothing new needs to be stored, so only the
        // activity time is queued for the batched write and true is returned without touching the
        // database.
        if (ContainsNewLabels(labels, oldTask.Labels))
        {
            BatchingProcessor.TryAddEntity(sessionToken, sessionToken);
            return true;
        }

        var setUpdate = Builders<TBroadcastingTask>
                        .Update
                        .CurrentDate(i => i.LastActivityDate)
                        .AddToSetEach(i => i.Labels, labels);

        // The state filter is checked again on the server because the task was read in a separate
        // call. If the task left Created or InProgress in between, no document matches.
        var result = await ExtendedRepository.TryUpdateOne(Builders<TBroadcastingTask>
                                                           .Filter
                                                           .In(i => i.State, new[]
                                                           {
                                                               BroadcastingTaskState.Created, BroadcastingTaskState.InProgress
                                                           })
                                                           & Builders<TBroadcastingTask>
                                                             .Filter
                                                             .Eq(x => x.SessionToken, sessionToken),
                                                           setUpdate,
                                                           token);
        return result;
    }

    /// <summary>
    /// Claims one ToStart task and marks it Reserved in a single find-and-modify on one document,
    /// so two concurrent callers cannot both reserve the same task.
    /// </summary>
    public async Task<TBroadcastingTask?> ReserveTask(IReadOnlyCollection<KeyValuePair<string, string>> labels,
                                                      CancellationToken token = default)
    {
        var filter = Builders<TBroadcastingTask>
                     .Filter
                     .Eq(x => x.State, BroadcastingTaskState.ToStart);

        // With no labels, any ToStart task qualifies. Otherwise All requires the task's Labels to
        // contain every given key/value pair. For example, the pairs (region, eu) and (gpu, yes)
        // only match tasks that store both.
        if (labels.Count > 0)
        {
            filter &= Builders<TBroadcastingTask>.Filter.All(i => i.Labels, labels);
        }

        var updateDefinition = Builders<TBroadcastingTask>.Update
                                                          .Set(x => x.State, BroadcastingTaskState.Reserved)
                                                          .CurrentDate(x => x.LastActivityDate);

        var task = await ExtendedRepository.FindOneAndUpdate(filter,
                                                             updateDefinition,
                                                             null,
                                                             null,
                                                             token);
        return task;
    }

    /// <summary>
    /// Accepts only a task in Created state. The object returned is the one read before
    /// UpdateTaskState ran, so its State still reads Created and its Labels lack the newly added
    /// ones.
    /// </summary>
    public async Task<TBroadcastingTask?> StartTask(string sessionToken,
                                                    IReadOnlyCollection<KeyValuePair<string, string>> labels,
                                                    CancellationToken token = default)
    {
        var task = await GetTaskBySessionToken(sessionToken);

        if (task == null || task.State != BroadcastingTaskState.Created) 
            return null;

        var result = await UpdateTaskState(sessionToken, BroadcastingTaskState.InProgress, labels, token);
        if (!result) return null;

        return task;
    }

    /// <summary>
    /// Returns null when the id is unknown. If some task already has this task as its parent, that
    /// existing task is returned, so repeated retries create no further copies.
    /// </summary>
    public async Task<TBroadcastingTask?> RetryTask(string taskId, CancellationToken token = default)
    {
        Logger.LogTrace("Попытка повторного запуска задачи {taskId}", taskId);

        TBroadcastingTask? oldTask = await ExtendedRepository.GetById(taskId);

        if (oldTask == null) return oldTask;

        TBroadcastingTask? parallelTask = await ExtendedRepository.GetAll()
                                                                  .FirstOrDefaultAsync(s => s.ParentTaskId == oldTask.Id, token);
        if (parallelTask != null) return parallelTask;

        // The old task gets Error and a fresh random session token, so calls that still carry its
        // previous token no longer match it. The result of this update is not checked.
        var updateDefinition = Builders<TBroadcastingTask>.Update
                                                          .Set(i => i.State, BroadcastingTaskState.Error)
                                                          .Set(x => x.SessionToken, Guid.NewGuid().ToString());

        await ExtendedRepository.TryUpdateOne(Builders<TBroadcastingTask>.Filter.Eq(i => i.Id, taskId),
                                              updateDefinition,
                                              token);

        // If Clone does not produce a TBroadcastingTask, null is returned, but the old task has
        // already been moved to Error above.
        var newTask = oldTask.Clone() as TBroadcastingTask;
        if (newTask == null) return null;

        await ExtendedRepository.AddAsync(newTask, token);
        return newTask;
    }

    /// <summary>
    /// Filters by session token and excludes only Canceled and Completed, so a task in Error,
    /// ToStart or any other state can still be moved to the given state. Returns what TryUpdateOne
    /// reports.
    /// </summary>
    public async Task<bool> UpdateTaskState(string sessionToken,
                                            BroadcastingTaskState state,
                                            IReadOnlyCollection<KeyValuePair<string, string>>? labels = null,
                                            CancellationToken token = default)
    {
        Logger.LogDebug("обновление задачи с токеном {sessionToken} - новое состояние {taskState}", sessionToken, state);

        // A null labels argument becomes an empty list, so AddToSetEach adds nothing and existing
        // labels stay unchanged.
        labels ??= new List<KeyValuePair<string, string>>();

        var updateDefinition = Builders<TBroadcastingTask>.Update
                                                          .Set(i => i.State, state)
                                                          .AddToSetEach(i => i.Labels, labels);

        var result = await ExtendedRepository.TryUpdateOne(Builders<TBroadcastingTask>
                                                           .Filter
                                                           .Nin(i => i.State,
                                                                new[]
                                                                {
                                                                    BroadcastingTaskState.Canceled,
                                                                    BroadcastingTaskState.Completed
                                                                })
                                                           & Builders<TBroadcastingTask>
                                                             .Filter
                                                             .Eq(x => x.SessionToken, sessionToken),
                                                           updateDefinition,
                                                           token);

        return result;
    }

    /// <summary>
    /// Puts a task back to ToStart by id whatever its current state. It issues a new session token
    /// so the previous worker's calls no longer match, and raises RetriesCount by one.
    /// </summary>
    public async Task<TBroadcastingTask?> MoveToStartTask(string taskId,
                                                          CancellationToken token = default)
    {
        Logger.LogTrace("Перенос задачи в начальное состояние запуска {taskId}", taskId);

        var updateDefinition = Builders<TBroadcastingTask>.Update
                                                          .Set(i => i.State, BroadcastingTaskState.ToStart)
                                                          .Set(x => x.SessionToken, Guid.NewGuid().ToString()).Inc(i => i.RetriesCount, 1);

        var task = await ExtendedRepository.FindOneAndUpdate(Builders<TBroadcastingTask>.Filter.Eq(i => i.Id, taskId),
                                                             updateDefinition,
                                                             null,
                                                             null,
                                                             token);

        return task;
    }

    /// <summary>
    /// Counts tasks waiting in ToStart whose CreatedAt is strictly earlier than createdTime. The
    /// token is not passed on to Count.
    /// </summary>
    public async Task<long> ReadyToStartTasksCount(DateTime? createdTime, CancellationToken token = default)
    {
        var readyToRunFilter = Builders<TBroadcastingTask>
                               .Filter
                               .Eq(x => x.State, BroadcastingTaskState.ToStart)
                               .Lt(x => x.CreatedAt, createdTime);
        var amount = await ExtendedRepository.Count(readyToRunFilter);

        return amount;
    }

    /// <summary>
    /// A task that does not exist counts as loaded. The comparison with true means an unset
    /// IsArtifactsLoaded counts as not loaded.
    /// </summary>
    public async Task<bool> IsArtifactsIsLoaded(string broadcastingTaskId,
                                                CancellationToken token = default)
    {
        var broadcastingTask = await ExtendedRepository.GetById(broadcastingTaskId);
        return broadcastingTask is null || broadcastingTask.IsArtifactsLoaded == true;
    }

    /// <summary>
    /// The Ne(true) filter makes the update match only while the flag is not yet true, so once one
    /// call sets it, later calls find no document to update.
    /// </summary>
    public async Task<bool> MarkArtifactsAsLoaded(string broadcastingTaskId,
                                                  CancellationToken token = default)
    {
        Logger.LogTrace("Пометка артефактов задачи загруженными {taskId}", broadcastingTaskId);

        var idFilter = Builders<TBroadcastingTask>.Filter.Eq(i => i.Id, broadcastingTaskId);
        var isArtifactsLoadedFilter = Builders<TBroadcastingTask>.Filter.Ne(i => i.IsArtifactsLoaded, true);
        var updated = Builders<TBroadcastingTask>.Update.Set(i => i.IsArtifactsLoaded, true);

        return await ExtendedRepository.TryUpdateOne(
                   idFilter & isArtifactsLoadedFilter,
                   updated,
                   token);
    }

    /// <summary>
    /// Clears the flag with no condition, so MarkArtifactsAsLoaded can match this task again.
    /// </summary>
    public async Task ResetArtifactsLoaded(string broadcastingTaskId,
                                           CancellationToken token = default)
    {
        Logger.LogTrace("Сброс признака загруженности артефактов задачи {taskId}", broadcastingTaskId);

        var filter = Builders<TBroadcastingTask>.Filter.Eq(i => i.Id, broadcastingTaskId);
        var updated = Builders<TBroadcastingTask>.Update.Set(i => i.IsArtifactsLoaded, false);

        await ExtendedRepository.TryUpdateOne(filter, updated, token);
    }

    /// <summary>
    /// Reads from the primary so that a state written just before is seen. A missing task yields
    /// true. Otherwise the result is true only for a Completed or Canceled task that has no
    /// ParentTaskId.
    /// </summary>
    public async Task<bool> IsSingleSuccessfulTask(string taskId,
                                                   CancellationToken token = default)
    {
        var task = await ExtendedRepository.WithReadPreference(ReadPreference.Primary).GetById(taskId);
        if (task == null) return true;

        var result = task is
        {
            State: BroadcastingTaskState.Completed or BroadcastingTaskState.Canceled,
            ParentTaskId: null
        };

        return result;
    }

    /// <summary>
    /// Follows ParentTaskId links upward from the given id. If C's parent is B and B's parent is A,
    /// the result holds C, B and A. The walk stops at the first task that is missing or has no
    /// parent. The starting id is included even when no task with that id exists.
    /// </summary>
    public async Task<IEnumerable<string>> GetTasksChain(string broadcastingTaskId, CancellationToken token = default)
    {
        var chain = new HashSet<string> {broadcastingTaskId};

        string currentTask = broadcastingTaskId;
        while (await ExtendedRepository.GetById(currentTask) is { ParentTaskId: not null } curTask)
        {
            chain.Add(curTask.ParentTaskId);
            currentTask = curTask.ParentTaskId;
        }

        return chain;
    }

    /// <summary>
    /// True when any task names this id as its ParentTaskId, meaning RetryTask has already cloned
    /// it.
    /// </summary>
    public async Task<bool> IsRestartTask(string broadcastingTaskId,
                                          CancellationToken token = default)
    {
        return await ExtendedRepository.GetAll()
                                       .FirstOrDefaultAsync(s => s.ParentTaskId == broadcastingTaskId,
                                                            token) != null;
    }

    /// <summary>
    /// A missing task counts as completed. Otherwise the result is true only for Completed or
    /// Canceled.
    /// </summary>
    public async Task<bool> IsCompletedTask(string broadcastingTaskId,
                                            CancellationToken token = default)
    {
        var broadcastingTask = await ExtendedRepository.GetById(broadcastingTaskId);
        var result = broadcastingTask is not null &&
                     broadcastingTask.State is BroadcastingTaskState.Completed
                                            or BroadcastingTaskState.Canceled;
        return broadcastingTask is null || result;
    }

    /// <summary>
    /// A missing task counts as active. Otherwise the task is active while LastActivityDate plus
    /// activeTimeout is still in the future. For example, with a last activity 20 seconds ago and a
    /// 30-second timeout the result is true, and it becomes false once 30 seconds have passed.
    /// </summary>
    public async Task<bool> IsActiveTask(string broadcastingTaskId,
                                         TimeSpan activeTimeout,
                                         CancellationToken token = default)
    {
        var broadcastingTask = await ExtendedRepository.GetById(broadcastingTaskId);
        return broadcastingTask is null || broadcastingTask.LastActivityDate.Add(activeTimeout) > DateTime.UtcNow;
    }

    /// <summary>
    /// Keys and values are compared case-insensitively, and only the first stored pair with a
    /// matching key is checked. For a label with no matching key, FirstOrDefault yields a default
    /// pair whose Key is null, the Equals check fails, and the method returns false.
    /// </summary>
    private bool ContainsNewLabels(IReadOnlyCollection<KeyValuePair<string, string>> labels,
                                   IReadOnlyCollection<KeyValuePair<string, string>> originalLabels)
    {
        foreach (var keyValuePair in labels)
        {
            var oldKeyValuePair =
                originalLabels.FirstOrDefault(x => x.Key.Equals(keyValuePair.Key,
                                                                StringComparison.InvariantCultureIgnoreCase));

            if (!(keyValuePair.Key.Equals(oldKeyValuePair.Key, StringComparison.InvariantCultureIgnoreCase) &&
                  keyValuePair.Value.Equals(oldKeyValuePair.Value, StringComparison.InvariantCultureIgnoreCase)))
                return false;
        }

        return true;
    }


    /// <summary>
    /// Returns the first task whose SessionToken equals the given token, or null. This read takes
    /// no cancellation token.
    /// </summary>
    private async Task<TBroadcastingTask?> GetTaskBySessionToken(string sessionToken)
    {
        var task = await ExtendedRepository.GetAll()
                                           .FirstOrDefaultAsync(t => t.SessionToken == sessionToken);

        return task;
    }

    /// <summary>
    /// Disposes the processor synchronously and returns an already completed ValueTask.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        BatchingProcessor.Dispose();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Callback for BatchingProcessor. DateTime.UtcNow is taken once on the client, so every task
    /// in one batch gets the same LastActivityDate, even though their heartbeats arrived at
    /// different times.
    /// </summary>
    private async Task CommitChanges(ICollection<string> collection)
    {
        await ExtendedRepository.TryUpdateMany(Builders<TBroadcastingTask>.Filter.In(i => i.SessionToken,
                                                                                     collection),
                                               Builders<TBroadcastingTask>.Update.Set(x => x.LastActivityDate, DateTime.UtcNow));
    }
}
