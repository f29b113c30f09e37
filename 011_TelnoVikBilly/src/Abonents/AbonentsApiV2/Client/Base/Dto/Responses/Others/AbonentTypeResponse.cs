/*
 * Immutable record pairing an abonent type string with its description.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public record AbonentTypeResponse(string Type, string Description);
