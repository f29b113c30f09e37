/*
 * Read-only shape of an API error. ErrorCode and ErrorDetails may be null, and the other members
 * are declared non-null.
 */
namespace TelnoVik.Talk.Common
{
    public interface ITalkApiError
    {
        string ErrorId { get; }
        string ErrorType { get; }
        string ErrorSubType { get; }
        string? ErrorCode { get; }
        string ErrorMessage { get; }
        Dictionary<string, object?>? ErrorDetails { get; }
    }
}
