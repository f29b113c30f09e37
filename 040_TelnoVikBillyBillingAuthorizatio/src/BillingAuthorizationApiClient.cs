/*
 * Typed client for the subscription endpoints of the billing authorization service. Each public
 * method builds a request through the Create helpers, which prefix the path, apply a timeout and,
 * for POST and PUT, serialize the body. ExecuteAsync then builds and sends the request, and
 * ParseResult turns the byte response into an AuthorizationApiResult. The NetworkCommandFactory
 * and ISerializer given to the constructor are shared by every call, and the serializer's Accept
 * and ContentType values go with each request.
 */
using System;
using System.Net;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client;

public class BillingAuthorizationApiClient : IBillingAuthorizationApiClient
{
    /// <summary>
    /// Joined to each path with a slash, so subscriptions/search becomes auth/subscriptions/search.
    /// </summary>
    private const string urlPrefix = "auth";

    public BillingAuthorizationApiClient(NetworkCommandFactory networkCommandFactory, ISerializer serializer)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
    }

    #region Subscriptions

    public Task<AuthorizationApiResult<SubscriptionModel>> GetSubscriptionAsync(Guid subscriptionId)
    {
        return ExecuteAsync<SubscriptionModel>(CreateGet($"subscriptions/{subscriptionId}"));
    }

    public Task<AuthorizationApiResult<SubscriptionsModel>> SelectSubscriptionsAsync(Guid[] subscriptionIds)
    {
        // The ids travel in a POST body wrapped in SelectSubscriptionRequest rather than in the
        // query string.
        return ExecuteAsync<SubscriptionsModel>(CreatePost("subscriptions/select", new SelectSubscriptionRequest {SubscriptionIds = subscriptionIds}));
    }

    public Task<AuthorizationApiResult<SubscriptionsModel>> SearchSubscriptionsAsync(Guid recipientId, string? productId = null, int? productCode = null, long? authTicks = null, int requestTimeout = 10000)
    {
        // recipientId is always added, while the three optional filters go through
        // TryAddNullableQueryParameter; requestTimeout replaces the 10-second default used by the
        // other methods, though its own default is the same 10000.
        var search = CreateGet("subscriptions/search", requestTimeout)
                     .AddQueryParameter("recipientId", recipientId)
                     .TryAddNullableQueryParameter("productId", productId)
                     .TryAddNullableQueryParameter("productCode", productCode)
                     .TryAddNullableQueryParameter("authTicks", authTicks);
        return ExecuteAsync<SubscriptionsModel>(search);
    }

    public Task<AuthorizationApiResult<SubscriptionsModel>> SearchActualSubscriptionsAsync(Guid recipientId, string? productId = null, int? productCode = null, long? authTicks = null, int requestTimeout = 10000)
    {
        // Same query as SearchSubscriptionsAsync, sent to subscriptions/actual instead of
        // subscriptions/search.
        var search = CreateGet("subscriptions/actual", requestTimeout)
                     .AddQueryParameter("recipientId", recipientId)
                     .TryAddNullableQueryParameter("productId", productId)
                     .TryAddNullableQueryParameter("productCode", productCode)
                     .TryAddNullableQueryParameter("authTicks", authTicks);
        return ExecuteAsync<SubscriptionsModel>(search);
    }


    public Task<AuthorizationApiResult<SubscriptionsModel>> GetSubscriptionsByActivationCodeAsync(string activationCode)
    {
        // The code is concatenated into the path as given, so ABC yields
        // auth/activationcodes/ABC/subscriptions.
        return ExecuteAsync<SubscriptionsModel>(CreateGet("activationcodes/" + activationCode + "/subscriptions"));
    }


    public Task<AuthorizationApiResult> ActivateSubscriptionAsync(Guid subscriptionId, long? activationTimeUtcTicks = null)
    {
        var activationInformation = new ActivationSubscriptionModel();
        if (activationTimeUtcTicks.HasValue)
            activationInformation.ActivationTimeUtc = new DateTime(activationTimeUtcTicks.Value, DateTimeKind.Utc);
        // Uses the body-less result type, so only the status code and error message come back.
        return ExecuteAsync(CreatePost($"subscriptions/activate/{subscriptionId}", activationInformation));
    }

    public Task<AuthorizationApiResult<ServiceSubscriptionNew[]?>> GetNewsByServicesAsync(string[] services, long exclusiveTimestamp, int count = 100)
    {
        // The whole services array goes to AddQueryParameter as one value, and count is passed on
        // without the [1..100] check that GetSubscriptionNewsAsync applies.
        var command = CreateGet($"subscriptions/newsbyservices")
                      .AddQueryParameter("services", services)
                      .AddQueryParameter("exclusiveTimestamp", exclusiveTimestamp)
                      .AddQueryParameter("count", count);
        return ExecuteAsync<ServiceSubscriptionNew[]?>(command);
    }

    public Task<AuthorizationApiResult<ServiceSubscriptionNew[]?>> GetNewsByServiceAsync(string service, long exclusiveTimestamp, int count = 100)
        => GetNewsByServicesAsync(new[] {service}, exclusiveTimestamp, count);

    public async Task<AuthorizationApiResult<SubscriptionNews?>> GetSubscriptionNewsAsync(long exclusiveTimestamp, string? productId = null, int? productCode = null, int count = 100)
    {
        // Because the method is async, a count of 0 or 101 does not throw at the call; it faults
        // the returned task, so the caller sees ArgumentOutOfRangeException on await.
        if (count is < 1 or > 100)
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be in range [1..100]");
        var command = CreateGet($"subscriptions/news")
                      .TryAddNullableQueryParameter("productId", productId)
                      .TryAddNullableQueryParameter("productCode", productCode)
                      .AddQueryParameter("exclusiveTimestamp", exclusiveTimestamp)
                      .AddQueryParameter("count", count);
        return await ExecuteAsync<SubscriptionNews?>(command).ConfigureAwait(false);
    }

    public Task<AuthorizationApiResult> UpdateSubscriptionDatesAsync(Guid subscriptionId, DateTime beginUtcDate, DateTime endUtcDate)
    {
        // The dates are copied as given; their DateTimeKind is neither checked nor converted here.
        var dto = new UpdateSubscriptionDatesDto
                  {
                      NewBeginDate = beginUtcDate,
                      NewEndDate = endUtcDate
                  };
        return ExecuteAsync(CreatePut($"subscriptions/{subscriptionId}/update_dates", dto));
    }

    #endregion

    #region Helpers

    /// <summary>
    /// The serializer's Accept value goes to the factory with the prefixed path, and the timeout is
    /// set on the returned builder.
    /// </summary>
    private IRequestBuilder CreateGet(string path, int requestTimeout) => networkCommandFactory.CreateGet(urlPrefix + "/" + path, serializer.Accept)
                                                                                              .SetTimeout(requestTimeout);

    private IRequestBuilder CreateGet(string path) => CreateGet(path, defaultRequestTimeout);

    private IRequestBuilder CreatePost<T>(string path, T body, int requestTimeout)
        => networkCommandFactory.CreatePost(urlPrefix + "/" + path, serializer.Accept)
                                .SetTimeout(requestTimeout)
                                .SetBody(serializer.Serialize(body), serializer.ContentType);

    private IRequestBuilder CreatePost<T>(string path, T body) => CreatePost(path, body, defaultRequestTimeout);

    private IRequestBuilder CreatePut<T>(string path, T body, int requestTimeout)
        => networkCommandFactory.CreatePut(urlPrefix + "/" + path, serializer.Accept)
                                .SetTimeout(requestTimeout)
                                .SetBody(serializer.Serialize(body), serializer.ContentType);

    private IRequestBuilder CreatePut<T>(string path, T body) => CreatePut(path, body, defaultRequestTimeout);

    private async Task<AuthorizationApiResult<TResult>> ExecuteAsync<TResult>(IRequestBuilder command)
    {
        // The network layer is assumed to report HTTP errors in OperationResult rather than throw, so
        // most failures come back as a result, not an exception.
        var data = await command.Build().SendAsync().ConfigureAwait(false);
        return ParseResult<TResult>(data);
    }

    private async Task<AuthorizationApiResult> ExecuteAsync(IRequestBuilder command)
    {
        var data = await command.Build().SendAsync().ConfigureAwait(false);
        return ParseResult(data);
    }

    /// <summary>
    /// On success the raw bytes are deserialized into T and paired with the reported status code.
    /// The wrapper recomputes Success from that code, so any code other than 200 reads as failure
    /// even if the network layer reported success. On failure the error message is kept unchanged
    /// and Value stays default.
    /// </summary>
    private AuthorizationApiResult<T> ParseResult<T>(OperationResult<byte[]> result) => result.Success
                                                                                         ? AuthorizationApiResult<T>.Ok(serializer.Deserialize<T>(result.Value), result.HttpStatusCode)
                                                                                         : AuthorizationApiResult<T>.Failure(result.HttpStatusCode, result.ErrorMessage);

    /// <summary>
    /// Surrounding double quotes are trimmed from failure messages, so a message read as "Not
    /// found" in quotes becomes Not found without them; the generic ParseResult keeps them.
    /// </summary>
    private AuthorizationApiResult ParseResult(OperationResult<byte[]> result) => result.Success
                                                                                  ? AuthorizationApiResult.Ok(result.HttpStatusCode)
                                                                                  : AuthorizationApiResult.Failure(result.HttpStatusCode, result.ErrorMessage.Trim('\"'));

    /// <summary>
    /// TimeSpan.FromSeconds(10).TotalMilliseconds is 10000.0, cast to 10000, the same number the
    /// search methods use as their default.
    /// </summary>
    private static readonly int defaultRequestTimeout = (int)TimeSpan.FromSeconds(10).TotalMilliseconds;

    private readonly NetworkCommandFactory networkCommandFactory;
    private readonly ISerializer serializer;

    #endregion
}
