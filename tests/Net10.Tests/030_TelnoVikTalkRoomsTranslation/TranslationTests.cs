/*
 * Starts a Backyard host with the Mongo, common and translation modules over the fixture's Mongo
 * server, then checks the translation language service and the simultaneous translation token
 * service through it. The host is built and started in the constructor, so each test gets a fresh
 * one, and it is disposed after the test. Language records carry a per-test run suffix on their
 * designations, so tests sharing one database do not see each other's rows.
 */
using System.Security.Cryptography;
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Rooms.Translation;
using TelnoVik.Talk.Rooms.Translation.Configuration;
using TelnoVik.Talk.Rooms.Translation.Entities;
using TelnoVik.Talk.Rooms.Translation.Services;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkRoomsTranslation;

[DependsOn(typeof(MongoDbModule), typeof(CommonModule), typeof(TranslationModule))]
public class TranslationHostModule : Module
{
}

public class TranslationTests : IClassFixture<MongoServerFixture>, IDisposable
{
    private readonly IHost _host;

    public TranslationTests(MongoServerFixture mongo)
    {
        // A fresh P-256 key is made for each host and passed in base64 as the signing key; the
        // export happens before the using declaration disposes the key at the end of the
        // constructor.
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        _host = new HostBuilder()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                    {
                        ["MongoDb:CommonConnectionString"] = mongo.ConnectionString,
                        ["SimultaneousTranslationToken:SigningKey"] = Convert.ToBase64String(key.ExportECPrivateKey()),
                    }))
                .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration)
                                                                  .AddSimultaneousTranslationTokenSettings(context.Configuration))
                .UseBackyard<TranslationHostModule>()
                .Build();
        _host.Start();
    }

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task Common_languages_and_designation_names_come_from_the_languages_collection()
    {
        var run = Guid.NewGuid().ToString("N");
        var repository = _host.Services.GetRequiredService<IExtendedRepository<TranslationLanguage>>();
        await repository.AddAsync(new TranslationLanguage("Английский", "en-" + run, true));
        await repository.AddAsync(new TranslationLanguage("Суахили", "sw-" + run, false));
        var service = _host.Services.GetRequiredService<ITranslationLanguagesService>();

        // The language added with true is expected among the common ones and the one added with
        // false is not; designation names are expected in lower case and keyed by designation.
        var common = (await service.GetCommon()).Select(x => x.Designation).ToArray();
        Assert.Contains("en-" + run, common);
        Assert.DoesNotContain("sw-" + run, common);
        Assert.Equal("суахили", (await service.GetDesignationNames())["sw-" + run]);
    }

    [Fact]
    public void An_interpreter_token_validates_back_to_its_claims_and_a_capability_token_does_not()
    {
        var tokens = _host.Services.GetRequiredService<ISimultaneousTranslationTokenService>();

        Assert.True(tokens.TryValidateToken(tokens.GenerateToken("room-1", "ru", "en", "interpreter@example.com"), out var claims));
        Assert.Equal(new SimultaneousTranslationTokenClaims("room-1", "ru", "en", "interpreter@example.com"), claims);

        // A token generated from capability claims must fail TryValidateToken, so the two kinds of
        // token are not interchangeable.
        var capability = tokens.GenerateCapability(new SimultaneousTranslationCapabilityClaims("room-1", "p-1", "ru", "en"));
        Assert.False(tokens.TryValidateToken(capability, out _));
    }
}
