/*
 * Immutable positional record that carries an abonent's identifier, BIN and legal name.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;

public record KzLegalChangeResponse(
    Guid AbonentId,
    string Bin,
    string LegalName
);
