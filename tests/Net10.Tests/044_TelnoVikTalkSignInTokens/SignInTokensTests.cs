/*
 * Checks sign-in tokens against a host started with the tokens module on the Mongo and Elastic
 * fixtures. Each test makes its own user, with a random login in a domain from NewDomain. The
 * helper issues a one-hour OTP token, which the tests then redeem, mark used or revoke, and they
 * assert that a used or revoked password no longer finds the token.
 */
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.SignInTokens;
using Tests.TelnoVikTalk068;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkSignInTokens;

public class SignInTokensTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly UsersHost<SignInTokensModule> _host;

    public SignInTokensTests(MongoServerFixture mongo, ElasticServerFixture elastic) => _host = new UsersHost<SignInTokensModule>(mongo, elastic);

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    /// <summary>
    /// The user is created before the token is emitted, and the service is returned with the token
    /// so callers can look it up again by key or by password.
    /// </summary>
    private async Task<(ISignInTokenService, SignInToken)> IssueOtpToken()
    {
        var user = User.Create(_host.NewDomain(), "u-" + Guid.NewGuid().ToString("N"), null, "Анна", "Смирнова", null, null, null, null, null);
        await _host.Host.Services.GetRequiredService<IUsersService>().CreateUser(user);
        var tokens = _host.Host.Services.GetRequiredService<ISignInTokenService>();
        var token = await tokens.EmitNew(SignInToken.CreateForUserWithOtp(user, DateTime.UtcNow.AddHours(1)));
        return (tokens, token);
    }

    [Fact]
    public async Task A_one_time_password_signs_in_once()
    {
        var (tokens, token) = await IssueOtpToken();
        var otp = token.OneTimePassword!.Password;

        var redeemed = await tokens.GetTokenByOtp(otp);
        Assert.Equal(token.Key, redeemed!.Key);
        Assert.Equal(token.Key, (await tokens.GetToken(token.DomainId, token.Key))!.Key);

        // The used flag is set on the loaded copy and written back with UpdateToken; after that,
        // the same password finds nothing.
        redeemed.OneTimePassword!.SetAsUsed();
        await tokens.UpdateToken(redeemed);
        Assert.Null(await tokens.GetTokenByOtp(otp));
    }

    [Fact]
    public async Task A_guest_token_is_refused_for_a_guest_without_a_name()
    {
        var guest = User.Create(_host.NewDomain(), "g-" + Guid.NewGuid().ToString("N"), null, null, null, null, null, null, null, null, userType: UserType.Guest);
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        await users.CreateUser(guest);
        // The guest is read back from the store so that the token factory gets the saved user, who
        // has no first or last name.
        var stored = await users.GetById(guest.Id);

        Assert.Throws<ArgumentException>(() => SignInToken.CreateForGuest(stored, DateTime.UtcNow.AddHours(1)));
    }

    [Fact]
    public async Task A_revoked_token_no_longer_signs_in_by_its_password()
    {
        var (tokens, token) = await IssueOtpToken();
        await tokens.RevokeToken(token.DomainId, token.Key);
        Assert.Null(await tokens.GetTokenByOtp(token.OneTimePassword!.Password));
    }
}
