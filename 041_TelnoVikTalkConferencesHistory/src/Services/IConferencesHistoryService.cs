/*
 * Declares the asynchronous operations on stored conference history. These cover lookups by domain
 * and conference key or room name, and listing and counting through request objects. They also
 * cover adding conferences and content, and updating finished state, participants, timer start and
 * duration limits. Most calls are scoped by a domain id together with a conference key or room
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.ConferencesHistory.Models;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.ConferencesHistory.Services;

public interface IConferencesHistoryService
{
    /// <summary>
    /// The result is nullable, so callers must handle a missing conference; the flag defaults to
    /// false.
    /// </summary>
    public Task<ConferenceHistory?> GetConference(string domainId, string conferenceKey, bool primaryPreffered = false);

    public Task<IReadOnlyCollection<ConferenceHistory>> GetConferences(string domainId, string[] conferenceKeys);

    public Task<AiAssistantConferencesListResult> ListForAssistant(AiAssistantConferencesListRequest request);

    public Task<ConferenceHistory?> GetConferenceWithParticipantCheck(string domainId, string conferenceKey, UserRef user);

    /// <summary>
    /// Unlike GetCurrentConference, the result is non-nullable; caching is on unless useCache is
    /// false.
    /// </summary>
    public Task<ConferenceHistory> GetOrAddCurrentConference(string domainId, string roomName, bool useCache = true);

    public Task<ConferenceHistory?> GetCurrentConference(string domainId, string roomName, bool useCache = true);

    public Task<IReadOnlyCollection<ConferenceHistory>> GetConferences(GetConferencesRequest request);

    public Task<int> GetConferencesCount(GetConferencesCountRequest request);

    /// <summary>
    /// Of the two overloads, this one takes only a cancellation token; the other narrows by domain
    /// and keys.
    /// </summary>
    public Task<IReadOnlyCollection<ConferenceHistory>> GetNotFinishedConferences(CancellationToken cancellationToken = default);

    public Task<IReadOnlyCollection<ConferenceHistory>> GetNotFinishedConferences(string domainId, IEnumerable<string> conferenceKeys);

    public Task AddConferences(IEnumerable<ConferenceHistory> conferences, CancellationToken cancellationToken = default);

    public Task AddContentToCurrentConference(string domainId, string roomName, ConferenceContent content);

    public Task AddContentToConference(string domainId, string conferenceKey, string roomName, ConferenceContent content);

    /// <summary>
    /// Each pair joins a property selector on ConferenceHistory with a value, which may be null.
    /// </summary>
    public Task UpdateConference(ConferenceHistory conferenceHistory, IEnumerable<KeyValuePair<Expression<Func<ConferenceHistory, object?>>, object?>> expressionsDict);

    public Task RemoveContentFromConferences(string domainId, ConferenceContent content);

    public Task RemoveContentFromConference(string domainId, string conferenceKey, ConferenceContent content);

    public Task RemoveConferences(IEnumerable<ConferenceHistory> streamRoomConferences);

    public Task UpdateFinishedConferences(IList<ConferenceHistory> conferences, CancellationToken cancellationToken = default);

    /// <summary>
    /// Here the cancellation token has no default, unlike UpdateFinishedConferences.
    /// </summary>
    public Task UpdateConferencesParticipants(IList<ConferenceHistory> conferences, CancellationToken cancellationToken);

    public Task UpdateConferencesDurationLimits(List<ConferenceHistory> conferencesWithoutMaxDuration, CancellationToken cancellationToken);

    public Task UpdateConferencesTimerStart(IList<ConferenceHistory> conferences, DateTime conferenceStartTime);

    /// <summary>
    /// Reports its outcome as a bool, unlike the other update methods, which return a plain Task.
    /// </summary>
    public Task<bool> TryUpdateDurationLimits(ConferenceHistory conference);
}
