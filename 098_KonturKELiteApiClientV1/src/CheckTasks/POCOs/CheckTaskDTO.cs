/*
 * A check task as reported by the server: its id, its status, optional error details and an
 * optional result.
 */
using System;
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.CheckTasks.POCOs
{
    public class CheckTaskDTO
    {
        public Guid TaskId { get; set; }

        [CanBeNull]
        public CheckTaskErrorInfoDTO ErrorInfo { get; set; }

        public CheckStatus Status { get; set; }

        [CanBeNull]
        public CheckResultInfoDTO Result { get; set; }
    }

    public class CheckTaskErrorInfoDTO
    {
        /// <summary>
        /// When SystemMessage is non-empty, produces "status (code): user. system"; otherwise it
        /// uses UserMessage alone, or "" if that is null. Example: NotFound, code X, user message A
        /// and no system message give "NotFound (X): A".
        /// </summary>
        public override string ToString()
        {
            var systemMessage = !string.IsNullOrEmpty(SystemMessage) ? $"{UserMessage}. {SystemMessage}" : UserMessage ?? "";
            return $"{HttpStatusCode} ({ErrorCode}): {systemMessage}";
        }
        public System.Net.HttpStatusCode HttpStatusCode { get; set; }

        [NotNull]
        public string ErrorCode { get; set; }

        [NotNull]
        public string UserMessage { get; set; }

        [CanBeNull]
        public string SystemMessage { get; set; }
    }
}
