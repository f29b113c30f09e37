/*
 * Holds raw key bytes, which can be set only during initialization.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class EncryptionKey
{
    public byte[] Key { get; init; }
}
