/*
 * Immutable record of an individual's requisites, where Name may be null and Inn is declared
 * non-nullable.
 */
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;

/// <summary>
/// Record equality compares ChangeTimestamp by array reference, not by its contents.
/// </summary>
public record RuIndividualChangeResponse(
    Guid AbonentId,
    string? Name,
    string Inn,
    Address LegalAddress,
    BusinessPaymentRequisites PaymentRequisites,
    byte[] ChangeTimestamp
);
