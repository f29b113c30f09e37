/*
 * Keeps the user lists of notes in step with conferences and recordings. When conferences finish
 * or recordings stop, registered participants are added to the notes linked to them. When a
 * recording is deleted, its link is removed from each note, along with users who have no other
 * linked source. Conference history and recordings are read to find those users, and every change
 * to notes goes through the notes service.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.ConferencesHistory.Services;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Extensions;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Services;

namespace TelnoVik.Talk.Notes.Services;

public class NoteUsersUpdateService : INoteUsersUpdateService
{
    public NoteUsersUpdateService(INotesService notesService, IConferencesHistoryService conferencesHistoryService, IRecordingsService recordingsService, ILogger<NoteUsersUpdateService> logger)
    {
        _notesService = notesService;
        _conferencesHistoryService = conferencesHistoryService;
        _recordingsService = recordingsService;
        _logger = logger;
    }

    /// <summary>
    /// Each finished conference becomes a conference link used to select notes, and its registered
    /// users are added to them. Conferences are processed one by one, each awaited before the next.
    /// </summary>
    public async Task UpdateNoteUsersByFinishedConferences(ConferenceHistory[] conferences)
    {
        foreach (var history in conferences)
        {
            var userIds = history.GetRegisteredUserIds().ToArray();
            var by = new NoteLink(NoteLinkTargetType.Conference, history.Id, history.Key, history.Title);
            await _notesService.AddUsersToNotes(by, userIds);
        }
    }

    /// <summary>
    /// A missing conference throws, while a missing recording only logs a warning and returns
    /// without touching any notes.
    /// </summary>
    public async Task UpdateNoteUsersByStoppedRecording(string domainId, string recordingId, ConferenceRecordingParticipant[] participants, string conferenceKey, DateTime startTime, DateTime endTime)
    {
        var conference = await _conferencesHistoryService.GetConference(domainId, conferenceKey);
        if (conference == null)
            throw new InvalidOperationException($"Конференция {conferenceKey} не найдена");

        var recording = await _recordingsService.GetById(recordingId);
        if (recording == null)
        {
            _logger.LogWarning("Запись {recordingId} не найдена", recordingId);
            return;
        }

        // This conference link carries no title, unlike the one built for finished conferences. It
        // and the start and end times go to the notes service, together with the recording link to
        // add and the recording's registered participants.
        var by = new NoteLink(NoteLinkTargetType.Conference, conference.Id, conference.Key);
        var link = new NoteLink(NoteLinkTargetType.Recording, recordingId, recording.UniqueKey, recording.Title);
        var userIds = participants.GetRegisteredUserIds().ToArray();
        await _notesService.AddUsersAndLinkToNotes(by, startTime, endTime, link, userIds);
    }

    public async Task UpdateUsersAfterRecordingDeleted(string domainId, string recordingKey)
    {
        // For every note linked to the deleted recording, the users to drop are computed first.
        // They are then passed to RemoveLink along with the link itself.
        var noteByRecording = await _notesService.FindNotesByLink(NoteLinkTargetType.Recording, recordingKey);
        foreach (var note in noteByRecording)
        {
            var removeUserIds = await GetNoteUsersToRemoveWithLink(note, NoteLinkTargetType.Recording, recordingKey);
            await _notesService.RemoveLink(domainId, note.Key, NoteLinkTargetType.Recording, recordingKey, removeUserIds);
        }
    }

    /// <summary>
    /// Returns the note's users who would lose their reason for access if the link to targetKey
    /// went away. The author is kept, as is anyone registered in another linked conference or
    /// recording. Only links of the target's own type are filtered by key. For example, removing
    /// recording R2 from a note linked to conference C1 and recordings R1 and R2 keeps the users of
    /// C1 and R1.
    /// </summary>
    public async Task<IEnumerable<string>> GetNoteUsersToRemoveWithLink(Note note, NoteLinkTargetType targetType, string targetKey)
    {
        var isLinkToRecording = targetType == NoteLinkTargetType.Recording;
        var isLinkToConference = targetType == NoteLinkTargetType.Conference;
        var linkedConferenceKeys = note.Links
                                       .Where(link => link.Type == NoteLinkTargetType.Conference && (isLinkToRecording || link.TargetKey != targetKey))
                                       .Select(link => link.TargetKey)
                                       .ToArray();

        var conferences = await _conferencesHistoryService.GetConferences(note.DomainId, linkedConferenceKeys);
        var linkedRecordingKeys = note.Links
                                      .Where(link => link.Type == NoteLinkTargetType.Recording && (isLinkToConference || link.TargetKey != targetKey))
                                      .Select(link => link.TargetKey)
                                      .ToArray();

        var recordings = await _recordingsService.GetByKeys(linkedRecordingKeys);
        // Hash sets make each membership test in the final filter a constant-time lookup.
        var usersFromOtherLinkedConferences = conferences
                                              .SelectMany(conference => conference.GetRegisteredUserIds())
                                              .ToHashSet();
        var usersFromOtherLinkedRecording = recordings
                                            .SelectMany(recording => recording.GetRegisteredUserIds())
                                            .ToHashSet();

        // The result is a lazy query over note.UserIds that runs when the caller enumerates it.
        // The author, matched by CreatedBy.Id, is never included.
        return note.UserIds.Where(userId => userId != note.CreatedBy.Id
                                            && !usersFromOtherLinkedConferences.Contains(userId)
                                            && !usersFromOtherLinkedRecording.Contains(userId));
    }

    private readonly INotesService _notesService;
    private readonly IConferencesHistoryService _conferencesHistoryService;
    private readonly IRecordingsService _recordingsService;
    private readonly ILogger<NoteUsersUpdateService> _logger;
}
