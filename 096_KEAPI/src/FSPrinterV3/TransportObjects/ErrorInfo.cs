namespace KE.API.FSprinterV3.TransportObjects
{
    /// <summary>
    /// Error payload of a print task; all fields are strings, including the HTTP status.
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// HTTP статус код
        /// </summary>
        public string HttpStatusCode { get; set; }

        /// <summary>
        /// Код ошибки
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Сообщение для пользователя
        /// </summary>
        public string UserMessage { get; set; }

        /// <summary>
        /// Системное сообщение
        /// </summary>
        public string SystemMessage { get; set; }

        public override string ToString()
        {
            // SystemMessage is appended only when non-empty, for example "AccessDenied: Denied.
            // Detail".
            return ErrorCode + ": " + UserMessage + (string.IsNullOrEmpty(SystemMessage) ? "" : ". " + SystemMessage);
        }
    }
}
