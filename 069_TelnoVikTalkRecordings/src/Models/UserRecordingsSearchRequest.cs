/*
 * Immutable skip/take search request for an author's recordings, with optional excluded keys,
 * source and content-type filters that default to null.
 */
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Search;

namespace TelnoVik.Talk.Recordings.Models;

public record UserRecordingsSearchRequest(UserRef Author, int Skip, int Take, bool InitiatorOnly, string Query, string[] ExcludeKeys = null, ConferenceRecordingSource? Source = null, ConferenceRecordingContentType? ContentType = null) : ISkippablePaginationRequest;
