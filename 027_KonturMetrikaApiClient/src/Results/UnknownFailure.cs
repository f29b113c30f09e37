namespace Kontur.Metrika.ApiClient.Results
{
    /// <summary>
    /// Placeholder returned when a result is failed but no failure was ever stored.
    /// </summary>
    public class UnknownFailure : IApiFailure
    {
        public string ErrorMessage => "Unknown failure";
    }
}
