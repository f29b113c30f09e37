/*
 * Result of a billing call: success, or failure with IsHasError telling whether Error holds
 * details. The two-parameter variant adds a Response payload for successful calls.
 */
namespace TelnoVik.Talk.Platform.Billing.Client;

internal class BillingResponse<TError>
{
    public bool IsSuccess { get; protected set; }

    public bool IsHasError { get; protected set; }

    public TError Error { get; protected set; }

    public static BillingResponse<TError> CreateSuccessful() => new() { IsSuccess = true };

    public static BillingResponse<TError> CreateError(TError error) => new() { IsSuccess = false, Error = error, IsHasError = true };

    /// <summary>
    /// Error stays at its default here, so check IsHasError before reading it.
    /// </summary>
    public static BillingResponse<TError> CreateError() => new() { IsSuccess = false, IsHasError = false };
}

internal class BillingResponse<TError, TResponse>: BillingResponse<TError>
{
    public TResponse Response { get; private set; }

    public static BillingResponse<TError, TResponse> CreateSuccessful(TResponse response) => new() { IsSuccess = true, Response = response };
}
