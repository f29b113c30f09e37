/*
 * Immutable positional record pairing an abonent id with its Bin and name.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record KzLegalResponse(Guid AbonentId, string Bin, string Name);
