/*
 * Contract for keeping note users in step with finished conferences and with stopped or deleted
 * recordings.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Notes.Services
{
    public interface INoteUsersUpdateService
    {
        Task UpdateNoteUsersByFinishedConferences(ConferenceHistory[] conferences);

        Task UpdateNoteUsersByStoppedRecording(string domainId, string recordingId, ConferenceRecordingParticipant[] participants, string conferenceKey,
                                               DateTime startTime, DateTime endTime);

        Task UpdateUsersAfterRecordingDeleted(string domainId, string recordingKey);

        /// <summary>
        /// Returns user ids worked out for the note and the link given by target type and key.
        /// </summary>
        Task<IEnumerable<string>> GetNoteUsersToRemoveWithLink(Note note, NoteLinkTargetType targetType, string targetKey);
    }
}
