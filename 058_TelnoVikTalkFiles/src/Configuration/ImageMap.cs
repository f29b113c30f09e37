/*
 * Registers Image in the Mongo class map and requires the "image" discriminator on its stored
 * records.
 */
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Files.Domain;

namespace TelnoVik.Talk.Files.Configuration
{
    public class ImageMap : MongoClassMap<Image>
    {
        public ImageMap()
        {
            SetDiscriminator("image");
            SetDiscriminatorIsRequired(true);
        }
    }
}
