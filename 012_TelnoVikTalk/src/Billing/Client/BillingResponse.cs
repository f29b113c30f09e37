/*
 * Adds a payload to the error-carrying response, and CreateSuccessful sets it together with
 * IsSuccess.
 */
namespace TelnoVik.Talk.Billing.Client;

internal class BillingResponse<TError, TResponse> : BillingResponse<TError>
{
    public TResponse Response { get; private set; }

    public static BillingResponse<TError, TResponse> CreateSuccessful(TResponse response)
    {
        return new BillingResponse<TError, TResponse> {IsSuccess = true, Response = response};
    }
}
