/*
 * Generic record wrapping an Items array with a HasMore flag and a NextTimestamp value.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.History;

public record HistoryResponse<[UsedImplicitly] T>(bool HasMore, long NextTimestamp, T[] Items);
