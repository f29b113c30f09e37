/*
 * Base class for repository-backed searches. Get asks the subclass for its filters and ANDs them.
 * It logs the query text at debug level, counts the matches, then fetches the items, applying
 * paging and sort only when the request carries them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Backyard.Data;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Search
{
    public abstract class SearchService<TRequest, TItem> : ISearchService<TRequest, TItem>
        where TItem : class, IHasPrimaryKey<string>
        where TRequest : SearchRequest
    {
        protected readonly IExtendedRepository<TItem> Repository;
        protected readonly ILogger                    Logger;

        protected abstract IEnumerable<FilterDefinition<TItem>> GetSearchFilters(TRequest request);

        protected SearchService(IExtendedRepository<TItem> repository,
                                ILogger logger)
        {
            Repository = repository;
            Logger = logger;
        }

        public virtual async Task<SearchResult<TItem>> Get(TRequest request)
        {
            var filters = GetSearchFilters(request);
            // Seeding with the empty filter makes an empty list match everything; filters A and B
            // become Empty & A & B.
            var resultFilter = filters.Aggregate(FilterDefinition<TItem>.Empty, (totalFilter, currentFilter) => totalFilter & currentFilter);
            Logger.Log(LogLevel.Debug, default(EventId), resultFilter, null, (f, exception) => f.ToQueryText());

            // The count uses the filter alone, so TotalCount ignores Skip and Take.
            var count = await Repository.Count(resultFilter);

            // A plain SearchRequest gets null options, so the Take 0 check below never applies to
            // it.
            var options = request is OrderableAndSkipableSearchRequest orderableAndSkipableRequest ? orderableAndSkipableRequest.ToFindOptions<TItem>() : null;
            // Take 0 asks for the count alone: a find limit of 0 would mean no limit, so no find runs.
            var items = options?.Limit == 0 ? [] : await Repository.Find(resultFilter, options);
            return new SearchResult<TItem>
                {
                    Items = items.ToArray(),
                    TotalCount = count
                };
        }
    }
}
