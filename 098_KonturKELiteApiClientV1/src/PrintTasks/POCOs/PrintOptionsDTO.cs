/*
 * Print settings: priority, result type, and an optional lifetime for the result content.
 */
using System;

using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    public class PrintOptionsDTO
    {
        public PrintTaskPriority PrintTaskPriority { get; set; }

        public PrintResultType PrintResultType { get; set; }

        /// <summary>
        /// Null means no TTL value is sent.
        /// </summary>
        [CanBeNull]
        public TimeSpan? PrintResultContentTtl { get; set; }
    }
}
