/*
 * Creates an AES key by reading the random key and IV of a new Aes instance, whose default key
 * size is 256 bits.
 */
using System.Security.Cryptography;

namespace TelnoVik.Talk.UserDomains.Domain;

public class Aes256EncryptionKey : EncryptionKey
{
    public byte[] IV { get; init; } = null!;

    public static Aes256EncryptionKey CreateNew()
    {
        var algorithm = Aes.Create();

        return new Aes256EncryptionKey
               {
                   Key = algorithm.Key,
                   IV = algorithm.IV,
               };
    }
}
