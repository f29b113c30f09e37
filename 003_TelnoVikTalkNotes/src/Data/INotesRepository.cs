/*
 * Data access contract for notes, extending a generic repository with lookups by id, key and link,
 * per-link counts, removal marking, and content and link updates; several reads take an
 * includeRemoved flag that defaults to false.
 */
using MongoDB.Driver;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Resources;

namespace TelnoVik.Talk.Notes.Data
{
    public interface INotesRepository : IExtendedRepository<Note>
    {
        Task<Note> GetById(string id, bool includeRemoved = false);
        Task<Note[]> GetByIds(string[] ids, bool includeRemoved = false);
        Task<Note> GetNoteByKey(string domainId, string key, bool includeRemoved = false);
        Task<Note[]> FindNotesByLink(NoteLinkTargetType linkType, string targetKey, bool includeRemoved = false);
        Task<Note[]> FindAvailableForUserNotesByLink(NoteLinkTargetType linkType, string targetId, NotesSearch searchParams);
        Task<long> CountNotesByLink(NoteLink link, string userId, bool includeRemoved = false);
        Task<Dictionary<NoteLink, Note[]>> FindNotesByLinks(NoteLink[] links, bool includeRemoved = false);
        Task MarkAsRemoved(Note note, ResourceUserRef user);
        Task<Note> UpdateContents(Note note, ResourceUserRef user, string title, string text);
        /// <summary>
        /// Applies a caller-built MongoDB update definition to the notes of one domain linked to
        /// the given target; the cancellation token defaults to none.
        /// </summary>
        Task UpdateNoteLinks(string domainId, NoteLinkTargetType linkType, string targetId, UpdateDefinition<Note> updateDefinition, CancellationToken cancellationToken = default);
    }
}
