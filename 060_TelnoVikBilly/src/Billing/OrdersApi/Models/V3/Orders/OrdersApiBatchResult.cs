/*
 * Pairs each request in a batch with either a model or an error.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrdersApiBatchResult<TRequest, TModel, TError>
{
    public required TRequest Request { get; init; }
    public TModel? Model { get; init; }
    public TError? Error { get; init; }
}

/// <summary>
/// Fail sets only Error and Ok sets only Model, both alongside Request; the class itself does not
/// forbid setting both.
/// </summary>
public static class OrdersApiBatchResult
{
    /// <summary>
    /// TModel appears in no parameter, so callers must spell out all three type arguments.
    /// </summary>
    public static OrdersApiBatchResult<TRequest, TModel, TError> Fail<TRequest, TModel, TError>(TError error, TRequest request) =>
        new()
        {
            Request = request,
            Error = error
        };

    public static OrdersApiBatchResult<TRequest, TModel, TError> Ok<TRequest, TModel, TError>(TModel model, TRequest request) =>
        new()
        {
            Request = request,
            Model = model
        };
}
