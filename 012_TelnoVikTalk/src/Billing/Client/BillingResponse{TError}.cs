/*
 * Holds a billing call result in one of three states: success, failure with a parsed error, or
 * failure without one. IsHasError tells the two failure states apart.
 */
namespace TelnoVik.Talk.Billing.Client;

internal class BillingResponse<TError>
{
    public bool IsSuccess { get; protected set; }
    public bool IsHasError { get; protected set; }
    public TError Error { get; protected set; }

    public static BillingResponse<TError> CreateSuccessful()
    {
        return new BillingResponse<TError> {IsSuccess = true};
    }

    public static BillingResponse<TError> CreateError(TError error)
    {
        return new BillingResponse<TError> {IsSuccess = false, Error = error, IsHasError = true};
    }

    /// <summary>
    /// Error keeps its default value, which is null for reference types.
    /// </summary>
    public static BillingResponse<TError> CreateError()
    {
        return new BillingResponse<TError> {IsSuccess = false, IsHasError = false};
    }
}
