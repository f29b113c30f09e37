/*
 * Immutable positional record holding abonent and legal entity ids, name and Inn; only RegionCode
 * is declared nullable.
 */
using System;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Requests
{
    public record AbonentFromPersonRequest(Guid AbonentId, Guid LegalEntityId, string? RegionCode, string Name, string Inn);
}
