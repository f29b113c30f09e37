/*
 * Makes stored EncryptionKey documents always carry a discriminator, and registers
 * Aes256EncryptionKey as a subclass they resolve to.
 */
using Backyard.Data.MongoDb;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class EncryptionKeyMap : MongoClassMap<EncryptionKey>
{
    public EncryptionKeyMap()
    {
        SetDiscriminatorIsRequired(true);
        AddKnownType(typeof(Aes256EncryptionKey));
    }
}
