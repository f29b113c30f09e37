/*
 * Makes MongoDB build DomainFeatureOptions through CreateDefault, so values absent from a stored
 * document keep their defaults.
 */
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

internal class DomainFeatureOptionsMap : MongoClassMap<DomainFeatureOptions>
{
    public DomainFeatureOptionsMap()
    {
        MapCreator(x => DomainFeatureOptions.CreateDefault());
    }
}
