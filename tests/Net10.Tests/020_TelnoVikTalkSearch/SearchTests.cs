/*
 * Defines a subscriber search on top of SearchService, with a term filter on the name and an
 * optional equality filter on state, and checks it against a live Mongo host. Four subscribers
 * sharing a run suffix are stored. The test then checks the total count, the ordered page left
 * after skipping, and that a Take of 0 returns the count with no items.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using MongoDB.Driver;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Search;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkSearch;

/// <summary>A search as a Talk part writes one: a term over the name, plus a state filter.</summary>
public record SubscriberSearchRequest : OrderableAndSkipableSearchRequest
{
    public string State { get; init; }
}

public class SubscriberSearchService : SearchService<SubscriberSearchRequest, Subscriber>
{
    public SubscriberSearchService(IExtendedRepository<Subscriber> repository)
        : base(repository, NullLogger.Instance)
    {
    }

    protected override IEnumerable<FilterDefinition<Subscriber>> GetSearchFilters(SubscriberSearchRequest request)
    {
        // The test searches with the run suffix in upper case and still finds names holding it in
        // lower case, so this contains-match ignores case.
        yield return request.ToSearchTermFilterDefinition<Subscriber>((x => x.Name, CompareBehavior.Contains));
        // A null state adds no filter, so subscribers of every state match the term.
        if (request.State != null)
            yield return Builders<Subscriber>.Filter.Eq(x => x.State, request.State);
    }
}

public class SearchTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;

    public SearchTests(MongoServerFixture mongo) => _mongo = mongo;

    [Fact]
    public async Task Finds_by_term_and_filter_counts_all_and_returns_the_ordered_page()
    {
        using var host = MongoServerFixture.StartHost(_mongo.ConnectionString);
        var repository = host.Services.GetRequiredService<IExtendedRepository<Subscriber>>();
        var run = Guid.NewGuid().ToString("N");
        foreach (var (name, state) in new[] { ("Carol", "active"), ("alice", "active"), ("Bob", "active"), ("Dave", "blocked") })
            await repository.AddAsync(new Subscriber { Name = $"{name}-{run}", State = state });
        var search = new SubscriberSearchService(repository);

        var result = await search.Get(new SubscriberSearchRequest { SearchTerm = run.ToUpperInvariant(), State = "active", Take = 2, Skip = 1, OrderField = "Name", OrderDirection = OrderByDirection.Asc });

        // TotalCount covers all three active matches, before Skip and Take are applied.
        Assert.Equal(3, result.TotalCount);
        // The sort by Name is case-sensitive here: Bob, Carol, then lower-case alice. Skipping one
        // drops Bob and taking two leaves Carol and alice.
        Assert.Equal(new[] { $"Carol-{run}", $"alice-{run}" }, result.Items.Select(x => x.Name));

        var countOnly = await search.Get(new SubscriberSearchRequest { SearchTerm = run, Take = 0 });
        Assert.Equal(4, countOnly.TotalCount);
        Assert.Empty(countOnly.Items);
    }
}
