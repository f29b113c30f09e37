/*
 * Compares the current request's X-Auth-Token header with the key held by ISipAdapterContext,
 * reading the request through IHttpContextAccessor.
 */
using Microsoft.AspNetCore.Http;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.SipAdapter.Context;

public class ExecutionContext : IExecutionContext
{
    public ExecutionContext(IHttpContextAccessor accessor, ISipAdapterContext sipAdapterContext)
    {
        _accessor = accessor;
        _sipAdapterContext = sipAdapterContext;
    }

    public bool IsValidApiKey()
    {
        var apiKey = GetApiKey();
        // An empty or absent header never matches, even when the configured key is itself empty or
        // null.
        return !string.IsNullOrEmpty(apiKey) && apiKey == _sipAdapterContext.ApiKey;
    }

    private string GetApiKey()
    {
        var context = _accessor.HttpContext;
        // Null when there is no current request, which IsValidApiKey treats as invalid.
        return context?.GetHeader("X-Auth-Token");
    }

    private readonly ISipAdapterContext _sipAdapterContext;
    private readonly IHttpContextAccessor _accessor;
}
