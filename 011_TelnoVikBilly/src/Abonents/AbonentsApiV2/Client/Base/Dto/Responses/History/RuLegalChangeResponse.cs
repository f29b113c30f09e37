/*
 * Immutable record of a legal entity's requisites with separate legal and real addresses; Name and
 * PaymentRequisites may be null.
 */
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;

public record RuLegalChangeResponse(
    Guid AbonentId,
    string? Name,
    string Inn,
    string Kpp,
    Address LegalAddress,
    Address RealAddress,
    RuLegalPaymentRequisites? PaymentRequisites
);
