/*
 * Stores billing subscriptions through a repository and publishes an update event after each save.
 * It also pages through domains whose subscriptions changed in time. Paging runs three keyset
 * queries at the same time, one each on Updated, BeginDate and EndDate, and each has its own
 * cursor of last date and last Id. Their domain ids are merged without duplicates. The three moved
 * cursors and the product filters are packed into an encrypted token. The first
 * FindModifiedDomains overload starts a walk, and later pages pass that token to the second
 * overload.
 */
using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Messaging;

using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Events;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Models;
using TelnoVik.Talk.Common.Encryption;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services;

internal class BillingSubscriptionsService : IBillingSubscriptionsService
{
    public BillingSubscriptionsService(IBillingSubscriptionsRepository subscriptionRepository, IMessageSender messageSender, IEncryptionService encryptionService)
    {
        _subscriptionRepository = subscriptionRepository;
        _messageSender = messageSender;
        _encryptionService = encryptionService;
    }

    public async Task<BillingSubscription> AddOrReplace(BillingSubscription subscription, bool returnNewDocument = false)
    {
        // Stamped before saving, so the stored record carries the save time that the Updated
        // branch of the modified-domains walk later sorts and filters on.
        subscription.Updated = DateTime.UtcNow;
        var result = await _subscriptionRepository.AddOrReplace(subscription, returnNewDocument);

        // Published only after the repository call returns, so a save that throws sends no event.
        // The fields come from the passed subscription, not from result.
        await _messageSender.PublishEventAsync(new BillingSubscriptionUpdatedEvent
        {
            DomainId = subscription.DomainId,
            SubscriptionId = subscription.SubscriptionId,
            TalkProduct = subscription.TalkProduct,
            Source = subscription.Source,
            State = subscription.State,
            TariffId = subscription.TariffId,
        });

        return result;
    }

    public async Task<List<BillingSubscription>> FindByDomain(string domainId, bool validOnly)
    {
        return await _subscriptionRepository.FindByDomain(domainId, validOnly);
    }

    public async Task<BillingSubscription?> FindBySubscriptionId(string subscriptionId)
    {
        return await _subscriptionRepository.FindBySubscriptionId(subscriptionId);
    }

    public async Task DeleteBySubscriptionId(string subscriptionId)
    {
        await _subscriptionRepository.DeleteBySubscriptionId(subscriptionId);
    }

    public async Task<IReadOnlyCollection<string>> GetDomainIdsBySubscriptionEndDate(DateTime from, DateTime to)
    {
        // The window is open at from and closed at to: EndDate equal to from is excluded and
        // EndDate equal to to is included. A domain with several matching subscriptions is
        // returned once.
        return await _subscriptionRepository.GetAll()
                                            .Where(s => s.EndDate > from && s.EndDate <= to)
                                            .Select(s => s.DomainId)
                                            .Distinct()
                                            .ToListAsync();
    }

    /// <summary>
    /// Начать обход модифицированных доменов по трём ключам сортировки одновременно.
    /// Токен пагинации кодирует сдвиг курсоров и состав фильтров (продуктов),
    /// который фиксируется на момент первого вызова и неизменен на протяжении обхода.
    /// </summary>
    public Task<ModifiedDomainsPage> FindModifiedDomains(SearchModifiedDomainsModel model, CancellationToken cancellationToken)
    {
        // One cursor with only From set serves all three branches. LastDate is unset, so each
        // branch takes its first-page query. Branches never change it in place; they derive new
        // cursors with `with`.
        var cursor = new BranchCursor {From = model.SubscriptionBehaviourChangedFrom};
        var token = new ModifiedDomainsPageToken
        {
            UpdatedDate = cursor,
            BeginDate = cursor,
            EndDate = cursor,
            TalkProducts = model.TalkProducts,
            BillingProducts = model.BillingProducts,
        };
        return FindModifiedDomainsCore(token, model.Take, cancellationToken);
    }

    /// <summary>
    /// Продолжить обход модифицированных доменов по непрозрачному токену,
    /// полученному в результате предыдущего вызова.
    /// </summary>
    public Task<ModifiedDomainsPage> FindModifiedDomains(string pageToken, int take, CancellationToken cancellationToken)
    {
        // A token that unprotects to null is rejected with BadRequest. The product filters come
        // from the token, not the caller, so they stay the same for the whole walk.
        var token = _encryptionService.UnprotectValue<ModifiedDomainsPageToken>(pageToken) ?? throw new BadRequestException(ErrorCodes.Common.InvalidPageToken, "Невалидный pageToken");
        return FindModifiedDomainsCore(token, take, cancellationToken);
    }

    /// <summary>Опрашивает три ветки одновременно и собирает их результаты в страницу.</summary>
    private async Task<ModifiedDomainsPage> FindModifiedDomainsCore(ModifiedDomainsPageToken token, int take, CancellationToken cancellationToken)
    {
        // Репликация может отдать последнюю запись с небольшим лагом
        // (свежие insert'ы с проставленным Updated приезжают со некоторой задержкой).
        // Отрезаем такой "хвост" — он попадёт на следующую страницу, когда догонит реплика.
        var effectiveTo = DateTime.UtcNow - ReplicationLag;

        // All three branches get the same upper bound for this page. For example, a call at
        // 12:00:00 gives every branch to = 11:59:00.
        var updatedTask = QueryUpdatedBranch(token.UpdatedDate, token.TalkProducts, token.BillingProducts, effectiveTo, take, cancellationToken);
        var beginDateTask = QueryBeginDateBranch(token.BeginDate, token.TalkProducts, token.BillingProducts, effectiveTo, take, cancellationToken);
        var endDateTask = QueryEndDateBranch(token.EndDate, token.TalkProducts, token.BillingProducts, effectiveTo, take, cancellationToken);

        // Ветки опрашиваются одновременно — параллельные источники для объединения.
        await Task.WhenAll(updatedTask, beginDateTask, endDateTask);

        // Reading Result does not block here, because WhenAll has already completed all three
        // tasks.
        var updated = updatedTask.Result;
        var beginDate = beginDateTask.Result;
        var endDate = endDateTask.Result;

        // Each branch yields one id per subscription, so a domain can repeat within a branch or
        // across branches. After Distinct a page holds at most 3 × take ids and may hold fewer
        // than take.
        var domainIds = updated.DomainIds
                               .Concat(beginDate.DomainIds)
                               .Concat(endDate.DomainIds)
                               .Distinct()
                               .ToArray();

        // `with` keeps the product sets from the incoming token; only the three cursors move.
        var nextToken = token with {UpdatedDate = updated.Cursor, BeginDate = beginDate.Cursor, EndDate = endDate.Cursor};
        // Конец страницы — самый ранний "горизонт опроса" по трём веткам.
        var endOfPage = new[] {updated.Cursor.LastDate, beginDate.Cursor.LastDate, endDate.Cursor.LastDate}
                        .Min()!.Value;

        // EndOfPage is the smallest of the three LastDate values, and each one is set because
        // QueryBranch always assigns LastDate. For example, with cursors at 10:05, 09:40 and
        // 11:59, EndOfPage is 09:40, the point up to which every branch has been read.
        return new ModifiedDomainsPage
        {
            DomainIds = domainIds,
            NextPageToken = _encryptionService.ProtectValue(nextToken),
            EndOfPage = endOfPage,
        };
    }

    /// <summary>
    /// Запрос ветки Updated. Возвращает идентификаторы доменов из ветки и её новый курсор.
    /// </summary>
    private Task<BranchResult> QueryUpdatedBranch(BranchCursor cursor, HashSet<TalkProduct> talkProducts, HashSet<BillingProduct> billingProducts, DateTime to, int take, CancellationToken cancellationToken)
    {
        // Rows are limited to the token's product sets before sorting and paging.
        var query = _subscriptionRepository.GetAllByProducts(talkProducts, billingProducts);

        IQueryable<BillingSubscription> sortedQuery;
        // On later pages, keyset paging resumes strictly after the pair (last date, last Id). Rows
        // sharing a date are ordered by Id, so none is skipped or repeated. For example, after
        // (10:00, "b") the next page includes (10:00, "c") but not (10:00, "a").
        if (cursor.LastDate is {} lastValue)
        {
            sortedQuery = query
                          .Where(s => s.Updated <= to && (s.Updated > lastValue || (s.Updated == lastValue && s.Id.CompareTo(cursor.LastId) > 0)))
                          .OrderBy(s => s.Updated)
                          .ThenBy(s => s.Id);
        }
        else
        {
            // On the first page From is inclusive, and rows newer than to are left for a later
            // page.
            sortedQuery = query
                          .Where(s => s.Updated <= to && s.Updated >= cursor.From)
                          .OrderBy(s => s.Updated)
                          .ThenBy(s => s.Id);
        }

        return QueryBranch(sortedQuery, s => s.Updated, cursor, to, take, cancellationToken);
    }

    /// <summary>
    /// Запрос ветки BeginDate. Учитываются только подписки с заполненной датой начала.
    /// </summary>
    private Task<BranchResult> QueryBeginDateBranch(BranchCursor cursor, HashSet<TalkProduct> talkProducts, HashSet<BillingProduct> billingProducts, DateTime to, int take, CancellationToken cancellationToken)
    {
        // Rows with no BeginDate are removed first, so the `!.Value` reads below only run on set
        // values.
        var query = _subscriptionRepository.GetAllByProducts(talkProducts, billingProducts)
                                           .Where(s => s.BeginDate != null);

        IQueryable<BillingSubscription> sortedQuery;
        if (cursor.LastDate is {} lastValue)
        {
            // The same (date, Id) resume rule as the Updated branch, applied to BeginDate.
            sortedQuery = query
                          .Where(s => s.BeginDate!.Value <= to && (s.BeginDate!.Value > lastValue || (s.BeginDate!.Value == lastValue && s.Id.CompareTo(cursor.LastId) > 0)))
                          .OrderBy(s => s.BeginDate!.Value)
                          .ThenBy(s => s.Id);
        }
        else
        {
            sortedQuery = query
                          .Where(s => s.BeginDate!.Value <= to && s.BeginDate!.Value >= cursor.From)
                          .OrderBy(s => s.BeginDate!.Value)
                          .ThenBy(s => s.Id);
        }

        return QueryBranch(sortedQuery, s => s.BeginDate!.Value, cursor, to, take, cancellationToken);
    }

    /// <summary>
    /// Запрос ветки EndDate. Учитываются только подписки с заполненной датой окончания.
    /// </summary>
    private Task<BranchResult> QueryEndDateBranch(BranchCursor cursor, HashSet<TalkProduct> talkProducts, HashSet<BillingProduct> billingProducts, DateTime to, int take, CancellationToken cancellationToken)
    {
        // Rows with no EndDate are removed first, so the `!.Value` reads below only run on set
        // values.
        var query = _subscriptionRepository.GetAllByProducts(talkProducts, billingProducts)
                                           .Where(s => s.EndDate != null);

        IQueryable<BillingSubscription> sortedQuery;
        if (cursor.LastDate is {} lastValue)
        {
            // The same (date, Id) resume rule as the Updated branch, applied to EndDate.
            sortedQuery = query
                          .Where(s => s.EndDate!.Value <= to && (s.EndDate!.Value > lastValue || (s.EndDate!.Value == lastValue && s.Id.CompareTo(cursor.LastId) > 0)))
                          .OrderBy(s => s.EndDate!.Value)
                          .ThenBy(s => s.Id);
        }
        else
        {
            sortedQuery = query
                          .Where(s => s.EndDate!.Value <= to && s.EndDate!.Value >= cursor.From)
                          .OrderBy(s => s.EndDate!.Value)
                          .ThenBy(s => s.Id);
        }

        return QueryBranch(sortedQuery, s => s.EndDate!.Value, cursor, to, take, cancellationToken);
    }

    /// <summary>
    /// Опрашивает ветку в порядке выдачи, сформированном вызывающим кодом.
    /// Пустой результат продвигает курсор в `to`.
    /// </summary>
    private static async Task<BranchResult> QueryBranch(IQueryable<BillingSubscription> sortedQuery, Func<BillingSubscription, DateTime> fieldSelector, BranchCursor cursor, DateTime to, int take, CancellationToken cancellationToken)
    {
        // Take runs after the caller's ordering, so the last row is the largest (date, Id) pair on
        // this page.
        var subscriptions = await sortedQuery.Take(take).ToListAsync(cancellationToken);
        var domainIds = subscriptions.Select(s => s.DomainId).ToArray();
        // An empty page moves LastDate to to and keeps LastId. For example, with no rows and to =
        // 11:59, the next call looks only after 11:59. Otherwise the cursor stops on the last
        // row's date and Id.
        var nextCursor = subscriptions.Count == 0
            ? cursor with {LastDate = to}
            : cursor with {LastDate = fieldSelector(subscriptions[^1]), LastId = subscriptions[^1].Id};

        return new BranchResult(domainIds, nextCursor);
    }

    /// <summary>
    /// Domain ids of one branch page, one per subscription and possibly repeated, together with
    /// that branch's moved cursor.
    /// </summary>
    private sealed record BranchResult(IReadOnlyCollection<string> DomainIds, BranchCursor Cursor);

    /// <summary>
    /// Rows dated within the last minute before the call are not read on this page.
    /// </summary>
    private static readonly TimeSpan ReplicationLag = TimeSpan.FromMinutes(1);

    private readonly IBillingSubscriptionsRepository _subscriptionRepository;
    private readonly IMessageSender _messageSender;
    private readonly IEncryptionService _encryptionService;
}
