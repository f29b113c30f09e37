using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Models;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services
{
    /// <summary>
    /// Service-level access to billing subscriptions, alongside domain queries for ended and
    /// changed subscriptions.
    /// </summary>
    public interface IBillingSubscriptionsService
    {
        /// <summary>
        /// Same contract as the repository method; returnNewDocument defaults to false here too.
        /// </summary>
        Task<BillingSubscription> AddOrReplace(BillingSubscription subscription, bool returnNewDocument = false);

        /// <summary>
        /// Unlike the repository, validOnly has no default here, so each caller must choose whether
        /// to include subscriptions that are not valid.
        /// </summary>
        Task<List<BillingSubscription>> FindByDomain(string domainId, bool validOnly);

        Task<BillingSubscription> FindBySubscriptionId(string subscriptionId);

        /// <summary>
        /// Deletes by subscription ID, not by domain.
        /// </summary>
        Task DeleteBySubscriptionId(string subscriptionId);

        /// <summary>
        /// Возвращает идентификаторы доменов, у которых в этот период закончились подписки.
        /// </summary>
        Task<IReadOnlyCollection<string>> GetDomainIdsBySubscriptionEndDate(DateTime from, DateTime to);

        /// <summary>
        /// Возвращает информацию об измененных подписках.
        /// </summary>
        /// <param name="model">Страница.</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        Task<ModifiedDomainsPage> FindModifiedDomains(SearchModifiedDomainsModel model, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает информацию об измененных подписках.
        /// </summary>
        /// <param name="pageToken">идентификатор страницы.</param>
        /// <param name="take">количество записей на странице.</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        Task<ModifiedDomainsPage> FindModifiedDomains(string pageToken, int take, CancellationToken cancellationToken);
    }
}
