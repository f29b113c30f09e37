/*
 * Holds an address as an optional region code and free text.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record Address(string? RegionCode, string? AddressText);
