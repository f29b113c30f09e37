/*
 * Immutable history entry pairing an abonent id with an Inn and a Name.
 */
using System;
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History
{
    [PublicAPI]
    public record RuPersonChangeResponse(Guid AbonentId, string Inn, string Name);
}
