/*
 * Serves note reads and writes over a single injected notes repository, which is the only state
 * the service keeps. Some methods pass straight through to the repository. Others build LINQ
 * queries from GetAll that filter by domain, removed state and user access, add an optional
 * case-insensitive title search, and then go through SortAndPaginate. The remaining methods build
 * MongoDB update definitions (AddToSet, PullFilter, PullAll, Set) and hand them to the
 * repository's find-one-and-update or bulk update calls.
 */
using System.Linq.Expressions;
using Backyard.Data;
using Backyard.Data.Extensions;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Notes.Data;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Resources.Extensions;

namespace TelnoVik.Talk.Notes.Services
{
    public class NotesService : INotesService
    {
        public NotesService(INotesRepository notes)
        {
            _notes = notes;
        }

        public async Task CreateNote(Note note)
        {
            await _notes.AddAsync(note);
        }

        public async Task<Note> EditNote(User user, Note note, string title, string text)
        {
            return await _notes.UpdateContents(note, user.ToResourceUserRef(), title, text);
        }

        public async Task DeleteNote(User user, Note note)
        {
            await _notes.MarkAsRemoved(note, user.ToResourceUserRef());
        }

        /// <summary>
        /// Matches the note by Id and sets only ParticipantsAccessEnabled. The options ask for the
        /// document after the update, so the returned note already carries the new flag.
        /// </summary>
        public async Task<Note> ChangeAccessSettings(string noteId, bool enableParticipantsAccess)
        {
            return await _notes.UpdatePropertiesAsync(
                n => n.Id == noteId,
                new List<KeyValuePair<Expression<Func<Note, object>>, object>>
                {
                    new KeyValuePair<Expression<Func<Note, object>>, object>(n => n.ParticipantsAccessEnabled, enableParticipantsAccess)
                },
                new FindOneAndUpdateOptions<Note> {ReturnDocument = ReturnDocument.After});
        }

        public async Task<Note?> GetNoteByKey(string domainId, string key, bool includeRemoved = false)
        {
            return await _notes.GetNoteByKey(domainId, key, includeRemoved);
        }

        public async Task<Note[]> GetUserNotesInRoom(IEnumerable<string> keys, NotesSearch searchParams, bool includeCreatedByUser, bool includeAvailableForUser)
        {
            // && binds tighter than ||, so a note passes the second filter in one of two ways. It
            // is shared with the user: access is enabled, someone else created it, and its key is
            // in keys or the user is in UserIds. Or it was created by the user. With both flags
            // false, nothing matches.
            var query = _notes.GetAll()
                .Where(note => note.DomainId == searchParams.DomainId && (searchParams.IncludeRemoved || note.IsRemoved == false))
                .Where(note => includeAvailableForUser && note.ParticipantsAccessEnabled && note.CreatedBy.Id != searchParams.UserId && (keys.Contains(note.Key) || note.UserIds.Contains(searchParams.UserId)) || includeCreatedByUser && note.CreatedBy.Id == searchParams.UserId);
            // A null or empty term skips the title filter. Otherwise the title must contain the
            // term as a substring, ignoring case under the current culture.
            if (!string.IsNullOrEmpty(searchParams.SearchTerm))
                query = query.Where(note => note.Title.Contains(searchParams.SearchTerm, StringComparison.CurrentCultureIgnoreCase));
            query = SortAndPaginate(query, searchParams);
            return await query.ToArrayAsync();
        }

        public async Task<Note> EnsureNoteByKey(string domainId, string key, bool includeRemoved = false)
        {
            // Wraps GetNoteByKey so callers get a non-null note or a NotFoundException. The
            // exception carries domainId and key as data and uses the Trace log level.
            var note = await GetNoteByKey(domainId, key, includeRemoved);
            if (note == null)
                throw new NotFoundException(ErrorCodes.Common.EntityNotFound, new Dictionary<string, object?>
                {
                    {nameof(domainId), domainId},
                    {nameof(key), key}
                }, $"Заметка с ключом {key} не найдена", LogLevel.Trace, "Заметка с ключом {key} не найдена", key);
            return note;
        }

        public async Task<Note?> GetNote(string id)
        {
            return await _notes.GetById(id);
        }

        public async Task<Note[]> GetNotesByKeys(NotesSearch searchParams, IEnumerable<string> keys)
        {
            var query = _notes.GetAll()
                .Where(note => note.DomainId == searchParams.DomainId && keys.Contains(note.Key) && (searchParams.IncludeRemoved || note.IsRemoved == false));
            // With an empty UserId, every note with a matching key is returned whatever its access
            // flag. With a UserId, only shared notes and the user's own notes remain.
            if (!string.IsNullOrEmpty(searchParams.UserId))
                query = query.Where(note => note.ParticipantsAccessEnabled || note.CreatedBy.Id == searchParams.UserId);
            if (!string.IsNullOrEmpty(searchParams.SearchTerm))
                query = query.Where(note => note.Title.Contains(searchParams.SearchTerm, StringComparison.CurrentCultureIgnoreCase));

            query = SortAndPaginate(query, searchParams);
            return await query.ToArrayAsync();
        }

        public async Task<Note[]> GetNotesByIds(string[] noteIds)
        {
            return await _notes.GetByIds(noteIds);
        }

        /// <summary>
        /// Unlike the room search, no key list is involved here. A shared note must have access
        /// enabled, a different author, and the user listed in UserIds, or else the user must be
        /// its author.
        /// </summary>
        public async Task<Note[]> GetUserNotes(NotesSearch searchParams, bool includeCreatedByUser, bool includeAvailableForUser)
        {
            // Like the room search, this filter drops removed notes unless the search parameters
            // ask for them.
            var query = _notes.GetAll()
                .Where(note => note.DomainId == searchParams.DomainId && (searchParams.IncludeRemoved || note.IsRemoved == false))
                .Where(note => includeCreatedByUser && note.CreatedBy.Id == searchParams.UserId || includeAvailableForUser && note.ParticipantsAccessEnabled && note.CreatedBy.Id != searchParams.UserId && note.UserIds.Contains(searchParams.UserId));
            if (!string.IsNullOrEmpty(searchParams.SearchTerm))
                query = query.Where(note => note.Title.Contains(searchParams.SearchTerm, StringComparison.CurrentCultureIgnoreCase));
            query = SortAndPaginate(query, searchParams);
            return await query.ToArrayAsync();
        }

        public async Task<Note[]> FindNotesByLink(NoteLinkTargetType linkType, string targetKey)
        {
            return await _notes.FindNotesByLink(linkType, targetKey);
        }

        public async Task<Note[]> FindAvailableForUserNotesByLink(NoteLinkTargetType linkType, string targetId, NotesSearch searchParams)
        {
            return await _notes.FindAvailableForUserNotesByLink(linkType, targetId, searchParams);
        }

        public async Task<Dictionary<NoteLink, Note[]>> FindNotesByLinks(IEnumerable<NoteLink> links)
        {
            // A null links sequence becomes an empty array, so the repository never receives null.
            return await _notes.FindNotesByLinks(links?.ToArray() ?? Array.Empty<NoteLink>());
        }

        public async Task AddUsersToNotes(NoteLink searchLink, string[] userIds)
        {
            // AddToSetEach adds only the ids not already in UserIds, so calling this again creates
            // no duplicates.
            UpdateDefinition<Note> usersUpdate = Builders<Note>.Update.AddToSetEach(note => note.UserIds, userIds);
            // Targets every note holding a link with the same TargetId and Type. The null check
            // skips notes that have no Links array.
            await _notes.TryBulkUpdateField(note => (note.Links != null) && (note.Links.Any(link => link.TargetId == searchLink.TargetId && link.Type == searchLink.Type)), usersUpdate);
        }

        public async Task AddUsersAndLinkToNotes(NoteLink searchLink, DateTime startTime, DateTime endTime, NoteLink linkToAdd, string[] userIds)
        {
            UpdateDefinition<Note> linkUpdate = Builders<Note>.Update
                .AddToSetEach(note => note.UserIds, userIds)
                .AddToSet(note => note.Links, linkToAdd);

            // Narrows the match to notes whose ModifiedDate lies in the inclusive range from
            // startTime to endTime. The update itself leaves ModifiedDate alone, so these notes
            // keep their place in the date-sorted results.
            await _notes.TryBulkUpdateField(
                note => (note.Links != null)
                        && note.Links.Any(link => (link.Type == searchLink.Type) && (link.TargetId == searchLink.TargetId))
                        && (note.ModifiedDate >= startTime && note.ModifiedDate <= endTime), linkUpdate);
        }

        public async Task<Note> AddLink(string domainId, string noteKey, NoteLink linkToAdd)
        {
            var filter = Builders<Note>.Filter.Where(note => note.DomainId == domainId && note.Key == noteKey);

            // AddToSet does not add a link equal to one already present. ModifiedDate is bumped
            // either way, which moves the note to the top of SortAndPaginate's order.
            var linkUpdate = Builders<Note>.Update
                .AddToSet(note => note.Links, linkToAdd)
                .Set(note => note.ModifiedDate, DateTime.UtcNow);

            return await _notes.FindOneAndUpdate(filter, linkUpdate);
        }

        public async Task<Note> RemoveLink(string domainId, string noteKey, NoteLinkTargetType targetType, string targetKey, IEnumerable<string> usersToExclude)
        {
            var filter = Builders<Note>.Filter.Where(note => note.DomainId == domainId && note.Key == noteKey);

            // Links are matched on TargetKey and type here, whereas the bulk methods above search
            // by TargetId.
            var linksUpdate = Builders<Note>.Update
                .PullFilter(note => note.Links, link => (link.TargetKey == targetKey) && (link.Type == targetType));

            // PullAll removes every occurrence of each listed id from UserIds. Ids that are not
            // present are ignored.
            var usersUpdate = Builders<Note>.Update
                .PullAll(n => n.UserIds, usersToExclude.ToArray());

            var dateUpdate = Builders<Note>.Update.Set(note => note.ModifiedDate, DateTime.UtcNow);

            // Combine merges the link pull, the user pull and the date set into one update, so all
            // three apply to the note in a single call.
            return await _notes.FindOneAndUpdate(filter, Builders<Note>.Update.Combine(linksUpdate, usersUpdate, dateUpdate));
        }

        public async Task<long> GetNotesCountForUserByLink(string userId, NoteLink links)
        {
            return await _notes.CountNotesByLink(links, userId);
        }

        public async Task UpdateNoteLinkTitles(string domainId, NoteLinkTargetType linkType, string targetId, string title)
        {
            await _notes.UpdateNoteLinkTitles(domainId, linkType, targetId, title);
        }

        public async Task<string[]> GetAccessibleForUserNoteKeys(string domainId, string userId, string[] noteKeys)
        {
            // An empty key list returns at once and skips the database query.
            if (noteKeys.Length == 0)
                return Array.Empty<string>();
            // Unlike GetUserNotesInRoom, holding a key grants no access here. A note must be
            // non-removed and either authored by the user, or shared with access enabled and the
            // user listed in UserIds.
            return await _notes.GetAll()
                .Where(note => (note.DomainId == domainId) && noteKeys.Contains(note.Key) && !note.IsRemoved && (note.CreatedBy.Id == userId || (note.ParticipantsAccessEnabled && note.UserIds.Contains(userId))))
                .Select(note => note.Key)
                .ToArrayAsync();
        }

        public async Task<bool> UpdateNoteLinks(string domainId, string noteId, IEnumerable<NoteLink> newLinks)
        {
            var noteLinks = newLinks.ToArray();
            // The filter also requires the stored Links length to equal the new length. A note
            // whose links were added or removed since it was read does not match, and it is left
            // unchanged.
            var filter = Builders<Note>.Filter.Where(note => note.DomainId == domainId
                                                             && note.Id == noteId
                                                             && note.Links.Length == noteLinks.Length);

            var linkUpdate = Builders<Note>.Update.Set(note => note.Links, noteLinks);


            return await _notes.TryBulkUpdateField(filter, linkUpdate);
        }

        /// <summary>
        /// Meant to be paired with SetNotesUpdatedLink. Until the returned notes are flagged, the
        /// same query keeps returning them.
        /// </summary>
        public async Task<Note[]> GetNotesWithoutUpdatedLinkBatch(int take)
        {
            // Selects notes whose IsLinksUpdated flag is not true, limited to take items, with no
            // ordering.
            return await _notes.GetAll()
                .Where(note => note.IsLinksUpdated != true)
                .Take(take)
                .ToArrayAsync();
        }

        public async Task SetNotesUpdatedLink(string[] noteIds)
        {
            await _notes.TryBulkUpdateField(noteIds, note => note.IsLinksUpdated, () => true);
        }

        /// <summary>
        /// Sorting comes before Skip and Take, so pages are stable slices of newest-modified-first
        /// notes. For example, Skip 20 and Take 10 give the 21st to 30th most recently modified
        /// notes. A null Skip or Take applies no offset or no limit.
        /// </summary>
        private static IQueryable<Note> SortAndPaginate(IQueryable<Note> query, NotesSearch searchParams)
        {
            query = query.OrderByDescending(note => note.ModifiedDate);
            if (searchParams.Skip.HasValue)
                query = query.Skip(searchParams.Skip.Value);
            if (searchParams.Take.HasValue)
                query = query.Take(searchParams.Take.Value);
            return query;
        }

        /// <summary>
        /// The repository backing every method. It is set once in the constructor.
        /// </summary>
        private readonly INotesRepository _notes;
    }
}
