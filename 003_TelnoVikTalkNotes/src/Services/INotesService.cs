/*
 * Contract for the note business layer: creating, editing, deleting and reading notes, searching
 * them by key, id, user and link, changing participant access, adding, removing and retitling
 * links, and batch-processing notes whose links need updating. Edit and delete take the acting
 * user.
 */
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Notes.Services
{
    public interface INotesService
    {
        Task CreateNote(Note note);
        Task<Note> EditNote(User user, Note note, string title, string text);
        Task DeleteNote(User user, Note note);
        Task<Note> ChangeAccessSettings(string noteId, bool enableParticipantsAccess);
        Task<Note> GetNoteByKey(string domainId, string key, bool includeRemoved = false);
        /// <summary>
        /// The two flags choose whether notes created by the user, notes available to the user, or
        /// both are returned.
        /// </summary>
        Task<Note[]> GetUserNotesInRoom(IEnumerable<string> keys, NotesSearch searchParams, bool includeCreatedByUser, bool includeAvailableForUser);
        Task<Note> EnsureNoteByKey(string domainId, string key, bool includeRemoved = false);
        Task<Note> GetNote(string id);
        Task<Note[]> GetNotesByKeys(NotesSearch searchParams, IEnumerable<string> keys);
        Task<Note[]> GetNotesByIds(string[] noteIds);
        Task<Note[]> GetUserNotes(NotesSearch searchParams, bool includeCreatedByUser, bool includeAvailableForUser);
        Task<Note[]> FindNotesByLink(NoteLinkTargetType linkType, string targetKey);
        Task<Note[]> FindAvailableForUserNotesByLink(NoteLinkTargetType linkType, string targetId, NotesSearch searchParams);
        Task<Dictionary<NoteLink, Note[]>> FindNotesByLinks(IEnumerable<NoteLink> links);
        Task AddUsersToNotes(NoteLink searchLink, string[] userIds);

        /// <summary>
        /// Takes one link to search notes by and a separate link to add, along with a start and end
        /// time and the user ids.
        /// </summary>
        Task AddUsersAndLinkToNotes(
            NoteLink searchLink,
            DateTime startTime,
            DateTime endTime,
            NoteLink linkToAdd,
            string[] userIds);

        Task<Note> AddLink(string domainId, string noteKey, NoteLink linkToAdd);
        Task<Note> RemoveLink(string domainId, string noteKey, NoteLinkTargetType targetType, string targetKey, IEnumerable<string> usersToExclude);
        Task<string[]> GetAccessibleForUserNoteKeys(string domainId, string userId, string[] noteKeys);
        Task<long> GetNotesCountForUserByLink(string userId, NoteLink link);
        Task UpdateNoteLinkTitles(string domainId, NoteLinkTargetType linkType, string targetId, string title);
        Task<bool> UpdateNoteLinks(string domainId, string noteId, IEnumerable<NoteLink> newLinks);
        /// <summary>
        /// Paired with SetNotesUpdatedLink: a caller fetches a batch of at most take notes, then
        /// passes their ids there to mark them.
        /// </summary>
        Task<Note[]> GetNotesWithoutUpdatedLinkBatch(int take);
        Task SetNotesUpdatedLink(string[] noteIds);
    }
}
