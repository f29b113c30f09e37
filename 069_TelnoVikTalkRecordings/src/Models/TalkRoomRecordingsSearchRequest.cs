/*
 * Defines the room-level recording search requests. One pages with skip and take over an optional
 * date window with an ordering mode. The other pages by a top count and a continuation token.
 */
using System.ComponentModel.DataAnnotations;

using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Search;

namespace TelnoVik.Talk.Recordings.Models;

public record TalkRoomRecordingsSearchRequest(
    DateTime? FromDate,
    DateTime? ToDate,
    [NonNegative] int Skip = 0,
    [Range(1, 100)] int Take = 30,
    RecordingsOrderMode OrderMode = RecordingsOrderMode.ByTimeNewFirst
) : ISkippablePaginationRequest;

public record TalkRoomRecordingsSearchRequestV2(
    [Range(1, 100)] int Top = 30,
    string? PageTokenString = null
);
