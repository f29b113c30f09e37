/*
 * Log of a check's outcome, held as two separate arrays of warnings and errors.
 */
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.CheckTasks.POCOs
{
    public class CheckProtocolDTO
    {
        [NotNull]
        public CheckProtocolLogRecordDTO[] Warnings { get; set; }

        [NotNull]
        public CheckProtocolLogRecordDTO[] Errors { get; set; }
    }

    /// <summary>
    /// One log record, used in both the Warnings and the Errors arrays; Source is optional.
    /// </summary>
    public class CheckProtocolLogRecordDTO
    {
        /// <summary>
        /// Текст сообщения.
        /// </summary>
        [NotNull]
        public string Message { get; set; }

        [CanBeNull]
        public string Source { get; set; }
    }
}
