/*
 * Immutable record describing a mark; ShortDescription may be omitted and then defaults to null.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

public record MarkResponse(string Property, string Description, MarkCategory Category, int Priority, [CanBeNull] string ShortDescription = null);
