/*
 * Turns any class instance into an opaque URL-safe string and back. ProtectValue serializes the
 * object to JSON, encrypts it through HidingSecrete with the configured secret key and
 * Base64Url-encodes the bytes; UnprotectValue runs those steps in reverse.
 */
using System.Text.Json;

using Microsoft.AspNetCore.WebUtilities;

using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.Common.Encryption;

public class EncryptionService : IEncryptionService
{
    private readonly SecretConfiguration secretConfiguration;

    public EncryptionService(SecretConfiguration secretConfig)
    {
        secretConfiguration = secretConfig;
    }

    public string ProtectValue<T>(T obj)
        where T : class
    {
        var serialized = JsonSerializer.Serialize(obj);

        return HidingSecrete.EncryptStringToBytes(secretConfiguration.SecretKey, serialized, data => WebEncoders.Base64UrlEncode(data));
    }

    public T? UnprotectValue<T>(string? protectedData)
        where T : class
    {
        try
        {
            var serialized = HidingSecrete.DecryptStringFromBytes(secretConfiguration.SecretKey, protectedData!, data => WebEncoders.Base64UrlDecode(data));

            return JsonSerializer.Deserialize<T>(serialized);
        }
        catch
        {
            // Any exception from decoding, decryption or deserialization is swallowed here, so
            // callers get null and cannot tell a bad token from a null payload.
            return default(T);
        }
    }
}
