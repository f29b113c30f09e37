/*
 * Wraps another ITalkApiSender so that each request first takes a slot from a Vostok
 * ThrottlingProvider. The provider is built once in the constructor from a single
 * ThrottlingEssentials, with no property or extra quotas. Each verb method gets a slot from
 * ObtainThrottling, then forwards its arguments unchanged to the inner sender. A using declaration
 * holds the slot until the method returns, which releases it. On rejection those methods throw
 * TalkApiThrottlingException, while SendWithoutExceptions instead returns an unsuccessful
 * TooManyRequests response. The provider is the only state shared across calls, so concurrent
 * callers of one instance compete for the same capacity and queue.
 */
using System.Net;
using System.Text.Json;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Client.Common.Exceptions;

using Vostok.Throttling;
using Vostok.Throttling.Config;
using Vostok.Throttling.Quotas;

namespace TelnoVik.Talk.Client.Common;

internal class SenderThrottlingWrapper : ITalkApiSender
{
    /// <summary>
    /// The essentials object is reached by the provider only through the delegate built below,
    /// which always returns this same instance.
    /// </summary>
    public SenderThrottlingWrapper(ILogger logger, ITalkApiSender apiSender, ThrottlingEssentials essentials, TimeSpan? throttlingDeadline)
    {
        _apiSender = apiSender;
        _throttlingDeadline = throttlingDeadline;
        // The inner new builds the provider's configuration from three parts: the essentials
        // delegate, an empty map of per-property quotas and an empty list of extra quotas. As a
        // result, only the capacity and queue limits in essentials decide whether a call passes.
        _throttlingProvider = new(new(() => essentials, new Dictionary<string, Func<PropertyQuotaOptions>>(), new List<IThrottlingQuota>()));
        logger.LogInformation($"Создан клиент {nameof(SenderThrottlingWrapper)} {nameof(throttlingDeadline)}: {throttlingDeadline}, CapacityLimit: {essentials.CapacityLimit} ,QueueLimit: {essentials.QueueLimit}");
    }

    /// <summary>
    /// The action string is the method and the raw path, so pathVariables are not filled in. For
    /// example, HttpMethod.Post with "chats/{id}" gives "POST chats/{id}". The string is used only
    /// in the exception text when a call is rejected.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> Send<TRequest, TResponse>(ITalkApiClientConfiguration clientConfiguration, HttpMethod method, string path, TRequest request = null,
                                                                            IDictionary<string, string> pathVariables = null, (string header, string value)[] headers = null,
                                                                            IPAddress realIpAddress = null, bool? withRetries = null, TimeSpan? timeout = null,
                                                                            bool asStream = false, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
        where TRequest : class
    {
        // The slot is released when the method returns, after the awaited inner Send finishes or
        // throws. An exception from the inner sender therefore still frees the slot.
        using var throttlingToken = await ObtainThrottling($"{method} {path}");
        return await _apiSender.Send<TRequest, TResponse>(clientConfiguration, method, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, asStream, requestSerializerOptions, queryParameters);
    }

    /// <summary>
    /// Forwards to the overload that takes a token, passing CancellationToken.None. That overload
    /// does the throttling, so each call is throttled exactly once.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> SendWithoutExceptions<TRequest, TResponse>(ITalkApiClientConfiguration clientConfiguration, HttpMethod method, string path, TRequest request = null,
                                                                                              (string header, string value)[] headers = null, IPAddress realIpAddress = null,
                                                                                              bool? withRetries = null, bool asStream = false, JsonSerializerOptions requestSerializerOptions = null, params (string key, string value)[] queryParameters)
        where TRequest : class
        => await SendWithoutExceptions<TRequest, TResponse>(clientConfiguration,
                method,
                path, request, headers, realIpAddress, withRetries,
                asStream, requestSerializerOptions, CancellationToken.None, queryParameters);

    /// <summary>
    /// This overload does not use ObtainThrottling. It calls the provider directly, so a rejection
    /// can become a returned response instead of an exception.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> SendWithoutExceptions<TRequest, TResponse>(ITalkApiClientConfiguration clientConfiguration, HttpMethod method, string path, TRequest request,
                                                                                              (string header, string value)[] headers, IPAddress realIpAddress,
                                                                                              bool? withRetries, bool asStream, JsonSerializerOptions requestSerializerOptions, CancellationToken cancellationToken, params (string key, string value)[] queryParameters)
        where TRequest : class
    {
        // Empty is passed as the request properties because no property quotas are configured. The
        // using declaration disposes the result on both the rejection return and the normal path,
        // so a rejected result keeps no capacity.
        using var throttlingResult = await _throttlingProvider.ThrottleAsync(Empty, _throttlingDeadline);
        // Any status other than Pass gives a response with StatusCode 429, Error ThrottlingError
        // and the library's RejectionReason in StatusMessage. In that case the inner sender is
        // never called.
        if (throttlingResult.Status != ThrottlingStatus.Pass)
            return new()
            {
                StatusCode = HttpStatusCode.TooManyRequests,
                Error = TalkApiError.ThrottlingError,
                IsSuccessful = false,
                StatusMessage = $"reject by throttling status {throttlingResult.RejectionReason}"
            };
        // This call runs while the slot taken above is still held. The cancellation token is
        // handed only to the inner sender.
        return await _apiSender.SendWithoutExceptions<TRequest, TResponse>(clientConfiguration, method, path, request, headers, realIpAddress, withRetries, asStream, requestSerializerOptions, cancellationToken, queryParameters);
    }

    /// <summary>
    /// The key is "GET " plus the raw path. If the slot is refused, the inner Get is never reached
    /// and the caller gets TalkApiThrottlingException instead of a response.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> Get<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions serializerOptions = null,
        params (string key, string value)[] queryParameters)
    {
        using var throttlingToken = await ObtainThrottling("GET " + path);
        return await _apiSender.Get<TResponse>(config, path, pathVariables, headers, realIpAddress, withRetries, timeout, serializerOptions, queryParameters);
    }

    /// <summary>
    /// The slot is released as soon as this method returns. If asStream makes the inner sender hand
    /// back a stream, the caller reads that stream after the slot is gone.
    /// </summary>
    public async Task<TalkApiResponse> Get(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        bool asStream = false,
        params (string key, string value)[] queryParameters)
    {
        using var throttlingToken = await ObtainThrottling("GET " + path);
        return await _apiSender.Get(config, path, pathVariables, headers, realIpAddress, withRetries, timeout, asStream, queryParameters);
    }

    /// <summary>
    /// All four Post overloads share the "POST " prefix, so their rejection messages look alike.
    /// Throttling is per call, not per path: every verb and path on this instance draws from one
    /// capacity and one queue.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> Post<TRequest, TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
        where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("POST " + path);
        return await _apiSender.Post<TRequest, TResponse>(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, requestSerializerOptions, queryParameters);
    }

    public async Task<TalkApiResponse> Post<TRequest>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        bool asStream = false,
        JsonSerializerOptions requestSerializerOptions = null,
        params (string key, string value)[] queryParameters) where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("POST " + path);
        return await _apiSender.Post(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, asStream, requestSerializerOptions, queryParameters);
    }

    /// <summary>
    /// This overload has no request body. Only path, pathVariables, headers, realIpAddress, retry
    /// and timeout settings, serializer options and query parameters reach the inner sender.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> Post<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
    {
        using var throttlingToken = await ObtainThrottling("POST " + path);
        return await _apiSender.Post<TResponse>(config, path, pathVariables, headers, realIpAddress, withRetries, timeout, requestSerializerOptions, queryParameters);
    }

    /// <summary>
    /// The untyped Post without a body still passes asStream, so the same point about streams being
    /// read after release applies here.
    /// </summary>
    public async Task<TalkApiResponse> Post(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        bool asStream = false,
        JsonSerializerOptions requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
    {
        using var throttlingToken = await ObtainThrottling("POST " + path);
        return await _apiSender.Post(config, path, pathVariables, headers, realIpAddress, withRetries, timeout, asStream, requestSerializerOptions, queryParameters);
    }

    /// <summary>
    /// Put follows the same pattern as Post. A caller that sends a Put and then a Post on the same
    /// instance takes two slots, one after the other.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> Put<TRequest, TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions requestSerializerOptions = null,
        params (string key, string value)[] queryParameters) where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("PUT " + path);
        return await _apiSender.Put<TRequest, TResponse>(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, requestSerializerOptions, queryParameters);
    }

    /// <summary>
    /// The untyped Put forwards through type inference to the inner Put that takes a request body,
    /// so TRequest flows through unchanged.
    /// </summary>
    public async Task<TalkApiResponse> Put<TRequest>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions requestSerializerOptions = null,
        params (string key, string value)[] queryParameters) where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("PUT " + path);
        return await _apiSender.Put(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, requestSerializerOptions, queryParameters);
    }

    public async Task<TalkApiResponse<TResponse>> Put<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
    {
        using var throttlingToken = await ObtainThrottling("PUT " + path);
        return await _apiSender.Put<TResponse>(config, path, pathVariables, headers, realIpAddress, withRetries, timeout, requestSerializerOptions, queryParameters);
    }

    /// <summary>
    /// Only the Delete&lt;TResponse&gt; overload below forwards query parameters. The other Delete
    /// overloads accept none and pass none.
    /// </summary>
    public async Task<TalkApiResponse> Delete(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null)
    {
        using var throttlingToken = await ObtainThrottling("DELETE " + path);
        return await _apiSender.Delete(config, path, pathVariables, headers, realIpAddress, withRetries, timeout);
    }

    /// <summary>
    /// The request body goes to the inner Delete. The throttling key is still just the verb and
    /// path, so a body's content never affects throttling.
    /// </summary>
    public async Task<TalkApiResponse> Delete<TRequest>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null)
        where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("DELETE " + path);
        return await _apiSender.Delete(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout);
    }

    public async Task<TalkApiResponse<TResponse>> Delete<TRequest, TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null)
        where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("DELETE " + path);
        return await _apiSender.Delete<TRequest, TResponse>(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout);
    }

    /// <summary>
    /// This is the one Delete overload with queryParameters. They are forwarded as given and do not
    /// appear in the throttling key.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> Delete<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        params (string key, string value)[] queryParameters)
    {
        using var throttlingToken = await ObtainThrottling("DELETE " + path);
        return await _apiSender.Delete<TResponse>(config, path, pathVariables, headers, realIpAddress, withRetries, timeout, queryParameters);
    }

    /// <summary>
    /// Patch overloads take no query parameters and no stream flag. Like the other verbs, they
    /// throw before any HTTP work is done if no slot is granted.
    /// </summary>
    public async Task<TalkApiResponse> Patch<TRequest>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions requestSerializerOptions = null)
        where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("PATCH " + path);
        return await _apiSender.Patch(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, requestSerializerOptions);
    }

    /// <summary>
    /// The typed response is returned from the inner sender as it is. Any failure inside that call
    /// propagates after the slot has been released.
    /// </summary>
    public async Task<TalkApiResponse<TResponse>> Patch<TRequest, TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string> pathVariables = null,
        (string header, string value)[] headers = null,
        IPAddress realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions requestSerializerOptions = null)
        where TRequest : class
    {
        using var throttlingToken = await ObtainThrottling("PATCH " + path);
        return await _apiSender.Patch<TRequest, TResponse>(config, path, request, pathVariables, headers, realIpAddress, withRetries, timeout, requestSerializerOptions);
    }

    /// <summary>
    /// Waits for a slot from the provider under _throttlingDeadline. On Pass, it returns the result
    /// itself as the disposable the caller must keep until the request ends, and disposing it
    /// returns the slot. On rejection, it builds the exception from the action string and the
    /// result's text, disposes the result and throws, so a rejected call holds nothing.
    /// </summary>
    private async Task<IDisposable> ObtainThrottling(string action)
    {
        var throttlingResult = await _throttlingProvider.ThrottleAsync(Empty, _throttlingDeadline);
        if (throttlingResult.Status == ThrottlingStatus.Pass)
            return throttlingResult;
        // The second argument is null and the status is fixed at TooManyRequests because no HTTP
        // request was sent. The message embeds the throttling result's string form.
        var exception = new TalkApiThrottlingException(action, null, HttpStatusCode.TooManyRequests, $"rejectBy ThrottlingStatus {throttlingResult}", TalkApiError.ThrottlingError);
        ((IDisposable)throttlingResult).Dispose();
        throw exception;
    }

    /// <summary>
    /// This static empty map is passed as the request properties to every ThrottleAsync call on
    /// every instance, because no property quotas exist to match keys against.
    /// </summary>
    private static readonly Dictionary<string, string> Empty = [];
    /// <summary>
    /// The wrapped sender does all HTTP work. This class adds only the slot around each call.
    /// </summary>
    private readonly ITalkApiSender _apiSender;
    /// <summary>
    /// Stored as given from the constructor, including null, and passed unchanged to every
    /// ThrottleAsync call.
    /// </summary>
    private readonly TimeSpan? _throttlingDeadline;
    /// <summary>
    /// Each wrapper instance has one provider, and every method of that instance draws its slots
    /// from it.
    /// </summary>
    private readonly ThrottlingProvider _throttlingProvider;
}
