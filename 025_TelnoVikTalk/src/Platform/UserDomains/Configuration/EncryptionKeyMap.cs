/*
 * Requires a discriminator on EncryptionKey and registers Aes256EncryptionKey as a known subtype
 * for polymorphic reads.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

internal class EncryptionKeyMap : MongoClassMap<Domain.EncryptionKey>
{
    public EncryptionKeyMap()
    {
        SetDiscriminatorIsRequired(true);
        AddKnownType(typeof(Domain.Aes256EncryptionKey));
    }
}
