/*
 * Declares check task calls for an account: creating a check task or a warrant task from a
 * CheckRequestDTO, and fetching a task by its Guid.
 */
using System;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.CheckTasks.POCOs;

namespace Kontur.KELite.Api.Client.V1.CheckTasks
{
    /// <summary>
    /// What CheckTasksClient does, as its callers use it.
    /// </summary>
    public interface ICheckTasksClient
    {
        CheckTaskDTO CreateCheckTask(IAccountKey accountKey, CheckRequestDTO checkRequestDto);
        CheckTaskDTO CreateWarrantTask(IAccountKey accountKey, CheckRequestDTO checkRequestDto);
        CheckTaskDTO GetCheckTask(IAccountKey accountKey, Guid taskId);
    }
}
