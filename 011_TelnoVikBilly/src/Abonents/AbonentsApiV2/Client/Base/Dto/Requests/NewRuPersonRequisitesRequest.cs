/*
 * Immutable positional record whose UserId, Name and Inn are all declared nullable.
 */
using System;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Requests
{
    public record NewRuPersonRequisitesRequest(Guid? UserId, string? Name, string? Inn);
}
