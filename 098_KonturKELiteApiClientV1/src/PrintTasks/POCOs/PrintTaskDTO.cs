/*
 * State of a print task: its id, status, and optional error and result details.
 */
using System;

using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    public class PrintTaskDTO
    {
        /// <summary>
        /// This id is what GetPrintTask takes to read the task again.
        /// </summary>
        public Guid TaskId { get; set; }

        public PrintStatus Status { get; set; }

        [CanBeNull]
        public ErrorInfoDTO ErrorInfo { get; set; }

        [CanBeNull]
        public PrintResultInfoDTO PrintResultInfo { get; set; }
    }
}
