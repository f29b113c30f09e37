/*
 * Immutable record of RuPerson requisites; only PortalUserId and LegalEntityId are nullable, and
 * every field is a constructor argument.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Requisites;

public record RuPersonResponse(
    Guid AbonentId,
    Guid? PortalUserId,
    Guid? LegalEntityId,
    string Inn,
    string Name,
    string Phone,
    string Email);
