/*
 * Declares an account's print-task operations: creating a print task for a technological document,
 * then reading a task back by its id.
 */
using System;
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.PrintTasks.POCOs;

namespace Kontur.KELite.Api.Client.V1.PrintTasks
{
    /// <summary>
    /// What PrintTasksClient does, as its callers use it.
    /// </summary>
    public interface IPrintTasksClient
    {
        /// <summary>
        /// The NotNull annotation marks technologicalDocumentInfo as required, so callers must not
        /// pass null.
        /// </summary>
        PrintTaskDTO CreateTechnologicalDocumentPrintTask(IAccountKey accountKey, [NotNull] TechnologicalDocumentInfoDTO technologicalDocumentInfo);
        PrintTaskDTO GetPrintTask(IAccountKey accountKey, Guid taskId);
    }
}
