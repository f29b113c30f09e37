/*
 * Immutable request record holding two Guid ids, an optional RegionCode, and non-null Name and
 * Inn.
 */
using System;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Requests
{
    [PublicAPI]
    public record AbonentFromIndividualRequest(Guid AbonentId, Guid LegalEntityId, [CanBeNull] string RegionCode, [NotNull] string Name, [NotNull] string Inn);
}
