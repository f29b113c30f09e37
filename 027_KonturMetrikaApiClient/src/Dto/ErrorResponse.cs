namespace Kontur.Metrika.ApiClient.Dto
{
    /// <summary>
    /// Модель ошибки, приходящай в теле ответа от API
    /// </summary>
    public class ErrorResponse
    {
        /// <summary>
        /// Both fields may be absent in the body. ApiFailure substitutes "Unknown Error" for them.
        /// </summary>
        public string? Message { get; set; }
        public string? ErrorType { get; set; }
    }
}
