/*
 * Runs the auth module in KioskHost over the shared database and search fixtures; the host is
 * started before each test and disposed after it. The test checks that a kiosk key resolves to the
 * kiosk's own user in its domain, and that an unknown key gives null instead of throwing.
 */
using TelnoVik.Talk.Auth;
using TelnoVik.Talk.Platform.Users.Domain;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkKiosk;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkAuth;

public class AuthenticationTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly KioskHost<AuthModule> _host;

    public AuthenticationTests(MongoServerFixture mongo, ElasticServerFixture elastic) => _host = new KioskHost<AuthModule>(mongo, elastic);

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    [Fact]
    public async Task A_kiosk_signs_in_by_its_key_as_its_own_user()
    {
        var auth = _host.Get<IAuthenticationService>();
        var domain = _host.NewDomain();
        var kiosk = await _host.NewBlockedKiosk(domain, "door-" + _host.Run);

        var user = await auth.AuthenticateKioskByKey(domain, "door-" + _host.Run);
        Assert.Equal(kiosk.UserId, user.Id);
        Assert.Equal(UserType.Kiosk, user.Type);
        // The same domain with a key that was never added gives null.
        Assert.Null(await auth.AuthenticateKioskByKey(domain, "window-" + _host.Run));
    }
}
