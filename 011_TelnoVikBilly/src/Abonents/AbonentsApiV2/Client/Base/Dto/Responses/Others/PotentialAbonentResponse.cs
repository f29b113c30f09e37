/*
 * Positional record with nullable Name and NaturalId and non-nullable Country and Type strings.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public record PotentialAbonentResponse(
    string? Name,
    string Country,
    string Type,
    string? NaturalId);
