/*
 * Turns failed results into exceptions: each EnsureSuccess overload throws ApiFailureException
 * with the full failure text, and returns a successful result unchanged so calls can be chained.
 */
namespace Kontur.Metrika.ApiClient.Results
{
    public static class ApiResultExtensions
    {
        public static ApiResult<T> EnsureSuccess<T>(this ApiResult<T> apiResult)
        {
            return apiResult.IsFailed
                ? throw new ApiFailureException(apiResult.Failure.GetFullErrorMessage())
                : apiResult;
        }

        public static ApiResult EnsureSuccess(this ApiResult apiResult)
        {
            return apiResult.IsFailed
                ? throw new ApiFailureException(apiResult.Failure.GetFullErrorMessage())
                : apiResult;
        }
    }
}
