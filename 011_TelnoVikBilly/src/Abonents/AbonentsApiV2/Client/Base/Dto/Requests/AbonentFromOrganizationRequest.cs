/*
 * Like the individual request but with an optional Kpp added; record equality compares all six
 * positional values.
 */
using System;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Requests
{
    [PublicAPI]
    public record AbonentFromOrganizationRequest(Guid AbonentId, Guid LegalEntityId, [CanBeNull] string RegionCode, [NotNull] string Name, [NotNull] string Inn, [CanBeNull] string Kpp);
}
