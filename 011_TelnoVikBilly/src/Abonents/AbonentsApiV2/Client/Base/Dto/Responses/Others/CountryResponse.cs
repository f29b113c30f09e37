/*
 * Immutable record pairing a country string with its description.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public record CountryResponse(string Country, string Description);
