/*
 * Immutable record of legal-entity requisites with separate legal and real addresses; unlike
 * RuIndividualResponse, its PaymentRequisites field is the Type-carrying wrapper.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record RuLegalResponse(
    Guid AbonentId,
    Guid LegalEntityId,
    string Inn,
    string Kpp,
    string? Name,
    string? Ogrn,
    Address LegalAddress,
    Address RealAddress,
    RuLegalPaymentRequisites? PaymentRequisites);
