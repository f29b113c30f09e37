/*
 * Forwards titles to note links through INotesService.UpdateNoteLinkTitles: recordings by their
 * target id, and finished conferences by their history id and domain. Entries with nothing to send
 * are skipped.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.Notes.Enums;

namespace TelnoVik.Talk.Notes.Services;

public class NoteLinkUpdateService : INoteLinksUpdateService
{
    public NoteLinkUpdateService(INotesService notesService)
    {
        _notesService = notesService;
    }

    public async Task UpdateLinksAfterRecordingUpdate(string domainId, string targetId, string title)
    {
        // A null or empty title means no call is made.
        if(!string.IsNullOrEmpty(title))
            await _notesService.UpdateNoteLinkTitles(domainId, NoteLinkTargetType.Recording, targetId, title);
    }

    public async Task UpdateLinksAfterConferenceFinished(IEnumerable<ConferenceHistory> conferences)
    {
        foreach (var conferenceHistory in conferences)
        {
            // A conference is sent only if it has contents, a title and at least one Recording
            // entry; a titled conference with only non-recording contents sends nothing.
            if (conferenceHistory.Contents is null || string.IsNullOrEmpty(conferenceHistory.Title))
                continue;

            if (!conferenceHistory.Contents.Any(c => c.Value.Type == ContentType.Recording))
                continue;

            await _notesService.UpdateNoteLinkTitles(
                conferenceHistory.DomainId,
                NoteLinkTargetType.Conference,
                conferenceHistory.Id,
                conferenceHistory.Title);
        }
    }

    private readonly INotesService _notesService;
}
