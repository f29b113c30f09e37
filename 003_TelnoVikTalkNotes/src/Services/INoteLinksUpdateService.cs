/*
 * Contract for refreshing note links after recording updates or finished conferences.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;

namespace TelnoVik.Talk.Notes.Services
{
    public interface INoteLinksUpdateService
    {
        Task UpdateLinksAfterRecordingUpdate(string domainId, string targetId, string title);
        Task UpdateLinksAfterConferenceFinished(IEnumerable<ConferenceHistory> conferences);
    }
}
