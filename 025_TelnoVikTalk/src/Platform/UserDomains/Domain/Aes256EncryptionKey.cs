/*
 * Generates a fresh random key and IV from the platform Aes implementation and keeps both in one
 * key object.
 */
using System.Security.Cryptography;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class Aes256EncryptionKey : EncryptionKey
{
    public byte[] IV { get; init; } = null!;

    public static Aes256EncryptionKey CreateNew()
    {
        var aes = Aes.Create();
        return new() { Key = aes.Key, IV = aes.IV };
    }
}
