/*
 * Declares the asynchronous calls of a billing authorization client. It reads subscriptions by id,
 * by a set of ids, by recipient or by activation code. It activates subscriptions, changes their
 * dates, and reads subscription news from a timestamp onward. Every call returns an
 * AuthorizationApiResult, with or without data.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client;

public interface IBillingAuthorizationApiClient
{
    Task<AuthorizationApiResult<SubscriptionModel>> GetSubscriptionAsync(Guid subscriptionId);
    Task<AuthorizationApiResult<SubscriptionsModel>> SelectSubscriptionsAsync(Guid[] subscriptionIds);
    /// <summary>
    /// Only the recipient is required; the product filters and authTicks default to null, and
    /// requestTimeout defaults to 10000.
    /// </summary>
    Task<AuthorizationApiResult<SubscriptionsModel>> SearchSubscriptionsAsync(Guid recipientId, string? productId = null, int? productCode = null, long? authTicks = null, int requestTimeout = 10000);
    Task<AuthorizationApiResult<SubscriptionsModel>> SearchActualSubscriptionsAsync(Guid recipientId, string? productId = null, int? productCode = null, long? authTicks = null, int requestTimeout = 10000);
    Task<AuthorizationApiResult<SubscriptionsModel>> GetSubscriptionsByActivationCodeAsync(string activationCode);
    Task<AuthorizationApiResult> ActivateSubscriptionAsync(Guid subscriptionId, long? activationTimeUtcTicks = null);
    /// <summary>
    /// count defaults to 100 in all three news calls; the timestamp is named exclusive.
    /// </summary>
    Task<AuthorizationApiResult<ServiceSubscriptionNew[]?>> GetNewsByServicesAsync(string[] services, long exclusiveTimestamp, int count = 100);
    Task<AuthorizationApiResult<ServiceSubscriptionNew[]?>> GetNewsByServiceAsync(string service, long exclusiveTimestamp, int count = 100);
    Task<AuthorizationApiResult<SubscriptionNews?>> GetSubscriptionNewsAsync(long exclusiveTimestamp, string? productId = null, int? productCode = null, int count = 100);
    /// <summary>
    /// Takes both dates as UTC, going by the parameter names.
    /// </summary>
    Task<AuthorizationApiResult> UpdateSubscriptionDatesAsync(Guid subscriptionId, DateTime beginUtcDate, DateTime endUtcDate);
}
