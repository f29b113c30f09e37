/*
 * Shared contract for every failure kind: a readable error message.
 */
namespace Kontur.Metrika.ApiClient.Results
{
    public interface IApiFailure
    {
        string ErrorMessage { get; }
    }
}
