/*
 * Immutable record of requisites tied to an abonent and a legal entity; Name, OgrnIp, FnsCode and
 * PaymentRequisites are declared nullable.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record RuIndividualResponse(
    Guid AbonentId,
    Guid LegalEntityId,
    string Inn,
    string? Name,
    string? OgrnIp,
    string? FnsCode,
    Address LegalAddress,
    BusinessPaymentRequisites? PaymentRequisites);
