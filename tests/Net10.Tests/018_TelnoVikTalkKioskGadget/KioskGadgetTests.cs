/*
 * Exercises the kiosk gadget service against a blocked kiosk in a new domain. Two gadgets of the
 * same type are created, the first is synced by its token and activated, and the stored record is
 * read back to check machine name, sync time and status. A sync with an unknown token throws. The
 * host is started per test instance in InitializeAsync and disposed afterwards.
 */
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Kiosk;
using TelnoVik.Talk.Kiosk.Gadget;
using TelnoVik.Talk.Kiosk.Gadget.Domain;
using TelnoVik.Talk.Kiosk.Gadget.Exceptions;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkKiosk;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkKioskGadget;

public class KioskGadgetTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly KioskHost<KioskModule> _host;

    public KioskGadgetTests(MongoServerFixture mongo, ElasticServerFixture elastic) => _host = new KioskHost<KioskModule>(mongo, elastic);

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    [Fact]
    public async Task A_gadget_syncs_by_its_token_and_a_second_one_of_a_type_is_numbered()
    {
        var gadgets = _host.Get<IKioskGadgetService>();
        var domain = _host.NewDomain();
        var kiosk = await _host.NewBlockedKiosk(domain, "gadgets-" + _host.Run);
        var parameters = new KioskGadgetCreateParameters { KioskId = kiosk.Id, Type = KioskGadgetType.Tablet };
        var first = await gadgets.Create(domain, parameters);
        var second = await gadgets.Create(domain, parameters);
        // The first gadget of a type gets an empty title and the second gets #2, so numbering
        // shows only from the second one on.
        Assert.Equal(new[] { "", "#2" }, new[] { first.Title, second.Title });

        // Sync locates the gadget by its token, not its id, and stores the machine name and a sync
        // time on it.
        await gadgets.Sync(domain, first.Token, new KioskGadgetSyncParameters { MachineName = "tab-1", Version = "1.2" });
        await gadgets.ChangeStatus(first, KioskGadgetStatus.Active);

        var stored = await gadgets.EnsureById(domain, first.Id);
        Assert.Equal("tab-1", stored.MachineName);
        Assert.NotNull(stored.LastSyncTime);
        Assert.Equal(KioskGadgetStatus.Active, stored.Status);
        await Assert.ThrowsAsync<KioskGadgetNotFoundException>(() => gadgets.Sync(domain, "no-such-token", new KioskGadgetSyncParameters()));
    }
}
