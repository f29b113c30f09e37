/*
 * Tests value protection through IEncryptionService and string hiding through HidingSecrete, each
 * keyed by a fresh random base64 key. StartHost builds a default host, without starting it, whose
 * Calendar:HidingSecreteKey setting is the given key. Two such hosts therefore hold different
 * keys.
 */
using System.Security.Cryptography;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Encryption;
using TelnoVik.Talk.Common.Extensions;
using Xunit;

namespace Tests.TelnoVikTalkCommon;

public class EncryptionTests
{
    /// <summary>
    /// A record, so Assert.Equal compares the restored value member by member.
    /// </summary>
    public record Secret(string DomainId, int Take);

    internal static IHost StartHost<TModule>(string secretKey) where TModule : Backyard.Modules.IModule =>
        Host.CreateDefaultBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string?> { ["Calendar:HidingSecreteKey"] = secretKey }))
            .ConfigureServices((context, services) => services.AddSecretSettings(context.Configuration))
            .UseBackyard<TModule>()
            .Build();

    /// <summary>
    /// 16 random bytes, which encode to 24 base64 characters.
    /// </summary>
    internal static string NewKey() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));

    [Fact]
    public void Protects_a_value_that_only_the_same_key_restores()
    {
        using var host = StartHost<CommonModule>(NewKey());
        var encryption = host.Services.GetRequiredService<IEncryptionService>();

        var token = encryption.ProtectValue(new Secret("domain-1", 20));

        Assert.DoesNotContain("domain-1", token);
        Assert.Equal(new Secret("domain-1", 20), encryption.UnprotectValue<Secret>(token));

        using var otherHost = StartHost<CommonModule>(NewKey());
        // A token made under another key, or text that is not a token at all, unprotects to null
        // rather than throwing.
        Assert.Null(otherHost.Services.GetRequiredService<IEncryptionService>().UnprotectValue<Secret>(token));
        Assert.Null(encryption.UnprotectValue<Secret>("not a token"));
    }

    [Fact]
    public void Hides_and_restores_a_secret_string()
    {
        var key = NewKey();
        // Encrypt and decrypt must be given the same key string.
        var hidden = HidingSecrete.EncryptStringToBytes(key, "api-key-42");

        Assert.NotEqual("api-key-42", hidden);
        Assert.Equal("api-key-42", HidingSecrete.DecryptStringFromBytes(key, hidden));
    }
}
