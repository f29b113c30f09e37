namespace Kontur.Metrika.ApiClient.Results
{
    /// <summary>
    /// Ошибка, возникшая при некорректных аргументах, переданных для отправки запроса
    /// </summary>
    public class InvalidArgumentsFailure: IApiFailure
    {
        /// <summary>
        /// Raised before sending when an argument is invalid. ArgumentName appears in the full
        /// error message.
        /// </summary>
        public InvalidArgumentsFailure(string errorMessage, string argumentName)
        {
            ErrorMessage = errorMessage;
            ArgumentName = argumentName;
        }

        public string ErrorMessage { get; }
        public string ArgumentName { get; }
    }
}
