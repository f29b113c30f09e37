/*
 * Registers Document in the Mongo class map and requires the "document" discriminator on its
 * stored records.
 */
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Files.Domain;

namespace TelnoVik.Talk.Files.Configuration
{
    public class DocumentMap : MongoClassMap<Document>
    {
        public DocumentMap()
        {
            SetDiscriminator("document");
            SetDiscriminatorIsRequired(true);
        }
    }
}
