/*
 * Immutable record of one mark flag change, with the flag value before and after the edit.
 */
namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;

public record MarkEventResponse(
    Guid Id,
    Guid AbonentId,
    string MarkId,
    bool OldValue,
    bool NewValue,
    DateTimeOffset EditedAt,
    long Timestamp
);
