/*
 * Turns a successful result into a failure when its value matches a caller's condition; the
 * factory builds the failure from that value, and the response code is kept.
 */
using System;

namespace Kontur.Metrika.ApiClient.Results
{
    public static class ApiResultHelpers
    {
        public static ApiResult<T> ToFailureWhenValue<T>(this ApiResult<T> result,
            Func<T, bool> wrongValueConditionFunc,
            Func<T, IApiFailure> failureFactory)
        {
            return result.IsSuccessful && wrongValueConditionFunc(result.Value!)
                ? ApiResult<T>.Failed(failureFactory(result.Value!), result.ResponseCode)
                : result;
        }
    }
}
