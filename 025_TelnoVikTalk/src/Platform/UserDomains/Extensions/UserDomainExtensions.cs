/*
 * Derives facts about a UserDomain: which products it exposes, whether avatars sync, its public
 * URL, its billing accounts per product, its trial state, the current tariff period and the UI
 * language. Product checks read the Stream and Messenger feature settings. Billing helpers read
 * the domain's account ids and cached subscriptions, and GetBillingAccount builds on
 * GetBillingAccounts.
 */
using System.Runtime.InteropServices;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Date;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Translation;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class UserDomainExtensions
{
    /// <summary>
    /// Yields product ids lazily, and "talk" always comes first; a domain with only Messenger
    /// active yields talk, then messenger.
    /// </summary>
    public static IEnumerable<string> GetProductIds(this UserDomain domain)
    {
        yield return "talk";
        if (domain.Features.Stream?.IsActive == true)
            yield return "stream";
        if (domain.Features.Messenger?.IsActive == true)
            yield return "messenger";
    }

    /// <summary>
    /// Mirrors GetProductIds for a single id. Unknown ids and null feature settings give false, and
    /// matching is case-sensitive.
    /// </summary>
    public static bool ProductIsAvailable(this UserDomain domain, string productId) =>
        productId switch
        {
            "talk" => true,
            "stream" => domain.Features.Stream?.IsActive == true,
            "messenger" => domain.Features.Messenger?.IsActive == true,
            _ => false
        };

    /// Аватар пользователя синхронизируется из внешних сервисов, если это разрешено возможностями:
    /// <br/> * Возможность редактирования профиля у пользователей выключена
    /// <br/> * Возможность календарей включена
    public static bool AllowedSynUserAvatar(this UserDomain domain) =>
        !domain.EditableUserProfile && FeatureIdentifier.IsEnabledInDomain(FeatureType.Calendars, domain);

    /// <summary>
    /// Asks the service for the public addresses of this one domain only, and returns null when no
    /// entry comes back for its id.
    /// </summary>
    public static async Task<string?> ToDomainUrl(this UserDomain domain, IUserDomainsService userDomainsService)
    {
        if ((await userDomainsService.GetPublicDomainAddresses(new[] { domain.Id }, false)).TryGetValue(domain.Id, out var userDomainAddress))
            return userDomainAddress.Url;
        return null;
    }

    public static List<BillingAccountInfo> GetBillingAccounts(this UserDomain domain)
    {
        // Always exactly two entries: index 0 holds the VCS account and index 1 holds Stream.
        const int accountsCount = 2;
        var accounts = new List<BillingAccountInfo>(accountsCount);
        // SetCount sizes the list so the span below can be written by index; the span stays valid
        // only while the list is not resized.
        CollectionsMarshal.SetCount(accounts, accountsCount);
        var list = CollectionsMarshal.AsSpan(accounts);
        list[0] = new(domain.BillingAccount, BillingProduct.VCS);
        list[1] = new(domain.StreamBillingAccount, BillingProduct.Stream);
        return accounts;
    }

    /// <summary>
    /// Each product appears once in the fixed list, so SingleOrDefault finds at most one entry, and
    /// a product that is not listed gives null.
    /// </summary>
    public static string? GetBillingAccount(this UserDomain domain, BillingProduct billingProduct) =>
        domain.GetBillingAccounts().SingleOrDefault(x => x.BillingProduct == billingProduct)?.RecipientId;

    /// <summary>
    /// A missing subscriptions cache counts as having no active trial.
    /// </summary>
    public static bool TrialIsActiveNow(this UserDomain domain, BillingProduct billingProduct) =>
        domain.SubscriptionsCache?.Subscriptions.HasActiveTrialSubscription(billingProduct) == true;

    public static DatePeriod GetTariffPeriod(this UserDomain domain)
    {
        // If no parent VCS subscription is found, both ends of the returned period are null.
        var subscriptionBatch = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions);
        var vcsSubscription = subscriptionBatch.FindParentVcsSubscription();
        var from = vcsSubscription?.BeginDate;
        var to = vcsSubscription?.EndDate;
        return new(from, to);
    }

    /// <summary>
    /// International domains get English, and all others get Russian.
    /// </summary>
    public static TranslationLang GetLanguage(this UserDomain domain) =>
        domain.IsInternational ? TranslationLang.En : TranslationLang.Ru;
}
