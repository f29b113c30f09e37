using System.Collections.Immutable;
using System.Security.Cryptography;
using Backyard.Hosting.Microsoft;
using JWT.Algorithms;
using JWT.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Jwt;
using TelnoVik.Talk.Jwt.Algorithms;
using TelnoVik.Talk.Jwt.Configuration;
using Xunit;

namespace Tests.TelnoVikTalkJwt;

public class JwtTests
{
    /// <summary>
    /// Each test builds its own host, so services come from the JwtModule registrations and are
    /// disposed with the host.
    /// </summary>
    private static IHost StartHost() => Host.CreateDefaultBuilder().UseBackyard<JwtModule>().Build();

    [Fact]
    public void Issues_token_that_verifies_with_each_algorithm_of_the_factory()
    {
        using var host = StartHost();
        var generator = host.Services.GetRequiredService<IJwtTokenGenerator>();
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var payload = new JwtPayload("talk", "apns", "user-1", DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddMinutes(5));

        // Every enum value is verified with the same P-256 key and ES256 verifier, so a value
        // whose signature differs fails here.
        foreach (var algorithm in Enum.GetValues<JwtAlgorithms>())
        {
            var token = generator.Generate(algorithm, new JwtTokenConfiguration(Convert.ToBase64String(key.ExportECPrivateKey()), null, payload.ToImmutableDictionary()!));

            // Only public parameters are exported, so verification cannot lean on the private key.
            using var publicKey = ECDsa.Create(key.ExportParameters(false));
            var claims = JwtBuilder.Create().WithAlgorithm(new ES256Algorithm(publicKey)).MustVerifySignature().Decode<IDictionary<string, object>>(token);
            Assert.Equal("user-1", claims["sub"].ToString());
            Assert.Equal("apns", claims["aud"].ToString());
            var header = JwtBuilder.Create().DecodeHeader<IDictionary<string, object>>(token);
            Assert.Equal("JWT", header["typ"].ToString());
            Assert.Equal(algorithm.ToString(), header["alg"].ToString());
        }
    }

    [Fact]
    public void Factory_refuses_an_algorithm_without_implementation()
    {
        using var host = StartHost();
        var factory = host.Services.GetRequiredService<IJwtAlgorithmFactory>();
        // The factory must throw ArgumentException for a value it has no implementation for, not
        // return null.
        Assert.Throws<ArgumentException>(() => factory.Get((JwtAlgorithms)42));
    }
}
