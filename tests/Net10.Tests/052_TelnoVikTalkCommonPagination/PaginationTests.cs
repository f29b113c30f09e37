/*
 * Pages a seven-item in-memory query three at a time, using IPaginationService from a host started
 * with PaginationModule and a new encryption key. Each page carries next and previous tokens tied
 * to one query and one sort member. The tests walk forwards to the last page and back again. They
 * also show a token refused for another sort member, for unreadable text and for a different
 * query.
 */
using Backyard.Data;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Pagination;
using Tests.TelnoVikTalkCommon;
using Xunit;

namespace Tests.TelnoVikTalkCommonPagination;

public class PaginationTests
{
    public class Item : IHasPrimaryKey<string>
    {
        public string Id { get; set; }
        public DateTime Created { get; set; }
    }

    // Seven items, two of them sharing a creation time, so paging by time needs Id to break the tie.
    private static readonly List<Item> Items = Enumerable.Range(1, 7)
                                                         .Select(i => new Item { Id = $"id{i}", Created = new DateTime(2024, 1, Math.Min(i, 6), 0, 0, 0, DateTimeKind.Utc) })
                                                         .ToList();

    [Fact]
    public async Task Pages_forwards_and_back_with_page_tokens()
    {
        using var host = EncryptionTests.StartHost<PaginationModule>(EncryptionTests.NewKey());
        var pagination = host.Services.GetRequiredService<IPaginationService<Item>>();
        var query = Items.AsQueryable();

        // Each read builds a fresh token from the text of the previous page's token, sorted by
        // Created, and asks for three items.
        async Task<ProtectedPage<Item>> Read(string token) =>
            await pagination.CreatePageBuilder(query, pagination.CreatePageToken(token, x => x.Created), 3).GetPage();

        var first = await Read(null);
        var second = await Read(first.NextPageToken);
        var third = await Read(second.NextPageToken);
        // The previous-page token of the last page leads back to id4 to id6, the same items as the
        // second page.
        var back = await Read(third.PrevPageToken);

        Assert.Equal(new[] { "id1", "id2", "id3" }, first.Entities.Select(e => e.Id));
        Assert.Null(first.PrevPageToken);
        Assert.Equal(new[] { "id4", "id5", "id6" }, second.Entities.Select(e => e.Id));
        Assert.Equal(new[] { "id7" }, third.Entities.Select(e => e.Id));
        Assert.Null(third.NextPageToken);
        Assert.Equal(new[] { "id4", "id5", "id6" }, back.Entities.Select(e => e.Id));
    }

    [Fact]
    public async Task Refuses_a_token_of_another_query_or_sort_member()
    {
        using var host = EncryptionTests.StartHost<PaginationModule>(EncryptionTests.NewKey());
        var pagination = host.Services.GetRequiredService<IPaginationService<Item>>();
        var first = await pagination.CreatePageBuilder(Items.AsQueryable(), pagination.CreatePageToken(null, x => x.Created), 3).GetPage();

        Assert.Throws<BadRequestException>(() => pagination.CreatePageToken(first.NextPageToken, x => x.Id));
        Assert.Throws<BadRequestException>(() => pagination.CreatePageToken("garbage", x => x.Created));

        var otherQuery = Items.AsQueryable().Where(x => x.Id != "id1");
        var token = pagination.CreatePageToken(first.NextPageToken, x => x.Created);
        // A token for another query passes creation and is refused only when the page is read,
        // with InvalidOperationException rather than BadRequestException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => pagination.CreatePageBuilder(otherQuery, token, 3).GetPage());
    }
}
