/*
 * Error details of a print task: HTTP status, error code, and user and optional system messages.
 */
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    public class ErrorInfoDTO
    {
        public System.Net.HttpStatusCode HttpStatusCode { get; set; }

        [NotNull]
        public string ErrorCode { get; set; }

        [NotNull]
        public string UserMessage { get; set; }

        [CanBeNull]
        public string SystemMessage { get; set; }

        /// <summary>
        /// With HttpStatusCode NotFound, ErrorCode "E1", UserMessage "A" and SystemMessage "B", the
        /// result is "NotFound (E1): A. B". With an empty or null SystemMessage it is "NotFound
        /// (E1): A".
        /// </summary>
        public override string ToString()
        {
            var userMessage = !string.IsNullOrEmpty(SystemMessage) ?
                $"{UserMessage}. {SystemMessage}" :
                $"{UserMessage ?? ""}";

            return $"{HttpStatusCode} ({ErrorCode}): {userMessage}";
        }
    }
}
