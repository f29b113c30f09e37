using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.CheckTasks.POCOs;
using KELite.Common.Tools.Extensions;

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
