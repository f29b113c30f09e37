/*
 * Wraps raw key bytes that can be set only during object initialization.
 */
using JetBrains.Annotations;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class EncryptionKey
    {
        [UsedImplicitly]
        public EncryptionKey()
        {
        }

        public byte[] Key { get; init; }
    }
}
