/*
 * Paged search filter for polls. Skip must be non-negative, Take must be between 1 and 100 with a
 * default of 10, and both text filters are capped at 128 characters.
 */
using System.ComponentModel.DataAnnotations;
using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Api.Entities.Poll;

public record UserPollsSearchRequest(
    [NonNegative]
    int Skip = 0,
    [Range(1, 100)]
    int Take = 10,
    [MaxLength(128)]
    string? Query = null,
    [MaxLength(128)]
    string? RoomName = null,
    bool OnlyUnpublished = false);
