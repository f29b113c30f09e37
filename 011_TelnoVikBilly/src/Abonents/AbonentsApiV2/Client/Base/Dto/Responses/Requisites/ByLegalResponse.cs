/*
 * Immutable positional record pairing an abonent id with its Unp and name.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record ByLegalResponse(Guid AbonentId, string Unp, string Name);
