/*
 * Typed shortcuts for updating a UserDomain: each one adds a Set of a single property to the
 * builder and returns it, so calls can chain. A null tariffValidUntil is passed through as the
 * value to set.
 */
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class EntityUpdateBuilderExtensions
{
    public static EntityUpdateBuilder<UserDomain> SetTariffValidUntil(this EntityUpdateBuilder<UserDomain> update, DateTime? tariffValidUntil) =>
        update.Set(x => x.TariffValidUntil, tariffValidUntil);

    public static EntityUpdateBuilder<UserDomain> SetFeatures(this EntityUpdateBuilder<UserDomain> update, DomainFeatures features) =>
        update.Set(x => x.Features, features);
}
