/*
 * Immutable record with value equality for an abonent; only Name and NaturalId are annotated as
 * possibly null.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public record AbonentResponse(
    Guid AbonentId,
    [CanBeNull] string Name,
    string Country,
    string Type,
    [CanBeNull] string NaturalId);
