/*
 * An immutable check result holding whether it failed, a message and an error level, all fixed at
 * construction.
 */
namespace Kontur.FormsClassification
{
    public class CheckResultSppfd
    {
        public CheckResultSppfd(bool wasError, string message, ErrorLevelClassification level)
        {
            WasError = wasError;
            Message = message;
            ErrorLevel = level;
        }

        public bool WasError { get; }

        public string Message { get; }

        public ErrorLevelClassification ErrorLevel { get; }
    }
}
