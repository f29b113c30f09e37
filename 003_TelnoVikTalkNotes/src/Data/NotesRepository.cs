/*
 * Stores and queries Note documents in MongoDB on top of ExtendedRepository, treating removal as a
 * soft IsRemoved flag that reads filter out unless the caller passes includeRemoved. Some lookups
 * use the LINQ query from GetAll, others build Builders<Note> filters and run them directly
 * against Entities. Notes are found by id, by domain and key, or by their links to targets. A user
 * can see a note if they created it, or if participant access is on and they are in UserIds.
 * Content and removal updates match DomainId and Key on a note that is not yet removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using MongoDB.Bson;
using MongoDB.Driver;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Resources;

namespace TelnoVik.Talk.Notes.Data
{
    internal class NotesRepository : ExtendedRepository<Note>, INotesRepository
    {
        public NotesRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }

        /// <summary>
        /// Fetches through the base, then hides a removed note by returning null, so callers see a
        /// removed note the same as a missing one.
        /// </summary>
        public async Task<Note> GetById(string id, bool includeRemoved = false)
        {
            var note = await base.GetById(id);
            if (!includeRemoved && note != null && note.IsRemoved)
                return null;
            return note;
        }

        /// <summary>
        /// The removed check runs inside the query; when includeRemoved is true the condition
        /// short-circuits and removed notes match too.
        /// </summary>
        public async Task<Note> GetNoteByKey(string domainId, string key, bool includeRemoved = false)
        {
            return await GetAll()
                        .FirstOrDefaultAsync(x => x.DomainId == domainId && x.Key == key && (includeRemoved || !x.IsRemoved));
        }

        /// <summary>
        /// Removed notes are dropped in memory after the fetch, so the result can hold fewer notes
        /// than ids were given.
        /// </summary>
        public async Task<Note[]> GetByIds(string[] ids, bool includeRemoved = false)
        {
            var notes = await base.GetByIds(ids);
            if (!includeRemoved)
                return notes.Where(x => !x.IsRemoved).ToArray();
            return notes.ToArray();
        }

        /// <summary>
        /// Matches links on TargetKey, while the other link lookups here match on TargetId.
        /// </summary>
        public async Task<Note[]> FindNotesByLink(NoteLinkTargetType linkType, string targetKey, bool includeRemoved = false)
        {
            var query = GetAll()
                        .Where(x => x.Links.Any(link => link.TargetKey == targetKey && link.Type == linkType));
            if (!includeRemoved)
                query = query.Where(x => !x.IsRemoved);
            return await query.ToArrayAsync();
        }

        /// <summary>
        /// Combines link matching, user access, an optional case-insensitive title search and
        /// paging into a single query.
        /// </summary>
        public async Task<Note[]> FindAvailableForUserNotesByLink(NoteLinkTargetType linkType, string targetId, NotesSearch searchParams)
        {
            var query = GetAll()
                        .Where(x => x.Links.Any(link => link.TargetId == targetId && link.Type == linkType))
                        .Where(note => note.CreatedBy.Id == searchParams.UserId || (note.ParticipantsAccessEnabled && note.UserIds.Contains(searchParams.UserId)));
            if (!searchParams.IncludeRemoved)
                query = query.Where(x => !x.IsRemoved);
            if (!string.IsNullOrEmpty(searchParams.SearchTerm))
                query = query.Where(note => note.Title.Contains(searchParams.SearchTerm, StringComparison.CurrentCultureIgnoreCase));
            // Ordering comes before Skip and Take so pages follow newest ModifiedDate first; for
            // example, Skip 20 and Take 10 give the 21st to 30th most recently modified notes.
            query = query.OrderByDescending(note => note.ModifiedDate);
            if (searchParams.Skip.HasValue)
                query = query.Skip(searchParams.Skip.Value);
            if (searchParams.Take.HasValue)
                query = query.Take(searchParams.Take.Value);
            return await query.ToArrayAsync();
        }

        public async Task<Dictionary<NoteLink, Note[]>> FindNotesByLinks(NoteLink[] links, bool includeRemoved = false)
        {
            // With no links there is nothing to query, so an empty map is returned without
            // touching the database.
            if (links.Length == 0)
                return new Dictionary<NoteLink, Note[]>();

            // Links are sent in chunks of 100, one query per chunk; for example, 250 links give
            // three queries of 100, 100 and 50.
            var notes = await links
                        .Chunk(100)
                        .ToAsyncEnumerable()
                        .SelectManyAwait(async linksChunk =>
                        {
                            var filterDefinition = Builders<Note>.Filter.Where(note => note.Links.Any(noteLink => linksChunk.Any(link => link.TargetId == noteLink.TargetId && link.Type == noteLink.Type)));
                            if (!includeRemoved)
                                filterDefinition = Builders<Note>.Filter.And(filterDefinition, Builders<Note>.Filter.Where(note => !note.IsRemoved));
                            var cursor = await Entities.FindAsync(filterDefinition);
                            return cursor.ToList().ToAsyncEnumerable();
                        })
                        .ToArrayAsync();

            // A note linked to targets in more than one chunk comes back from each of those
            // queries, so duplicates are removed by Id.
            notes = notes.DistinctBy(note => note.Id).ToArray();

            // Indexes every (TargetId, Type) pair on each found note, including pairs nobody asked
            // for. Notes with null Links are skipped.
            var foundedNotesDict = notes
                                   .Where(note => note.Links != null)
                                   .SelectMany(note => note.Links.Select(link => (note, linkKey: (link.TargetId, link.Type))))
                                   .ToLookup(kvp => kvp.linkKey, kvp => kvp.note)
                                   .ToDictionary(kvp => kvp.Key, kvp => kvp.ToArray());

            // Every requested link gets an entry, with an empty array when nothing matched.
            // ToDictionary throws if two input links are equal under NoteLink's equality.
            return links
                   .Select(link => (
                                       link,
                                       notes: foundedNotesDict.TryGetValue((link.TargetId, link.Type), out var found)
                                                  ? found
                                                  : Array.Empty<Note>()))
                   .ToDictionary(x => x.link, x => x.notes);
        }

        /// <summary>
        /// Counts on the server instead of loading documents; a null userId skips the access filter
        /// and counts every matching note.
        /// </summary>
        public async Task<long> CountNotesByLink(NoteLink link, string userId, bool includeRemoved = false)
        {
            var filter = Builders<Note>.Filter.Where(x => x.Links.Any(l => l.Type == link.Type && l.TargetId == link.TargetId));
            if (userId != null)
            {
                // Same access rule as FindAvailableForUserNotesByLink: the creator, or a listed
                // participant when participant access is enabled.
                var filterByUserAvailability = Builders<Note>.Filter.Or(
                    Builders<Note>.Filter.Eq(x => x.CreatedBy.Id, userId),
                    Builders<Note>.Filter.And(Builders<Note>.Filter.Eq(x => x.ParticipantsAccessEnabled, true), Builders<Note>.Filter.AnyIn(x => x.UserIds, new[] {userId}))
                );
                filter = Builders<Note>.Filter.And(filter, filterByUserAvailability);
            }

            if (!includeRemoved)
                filter = Builders<Note>.Filter.And(filter, Builders<Note>.Filter.Where(note => !note.IsRemoved));
            return await Entities.CountDocumentsAsync(filter);
        }

        /// <summary>
        /// Soft delete that records when and by whom. The !IsRemoved condition means a second call
        /// matches nothing, so the first removal stamp is kept.
        /// </summary>
        public async Task MarkAsRemoved(Note note, ResourceUserRef user)
        {
            await UpdatePropertiesAsync(
                w => w.DomainId == note.DomainId && w.Key == note.Key && !w.IsRemoved,
                new[]
                {
                    new KeyValuePair<Expression<Func<Note, object>>, object>(x => x.IsRemoved, true),
                    new KeyValuePair<Expression<Func<Note, object>>, object>(x => x.RemovedDate, DateTime.UtcNow),
                    new KeyValuePair<Expression<Func<Note, object>>, object>(x => x.RemovedBy, user)
                });
        }

        /// <summary>
        /// Sets the modifier and a UTC timestamp alongside the new title and text.
        /// ReturnDocument.After makes the call return the note as it is after the update.
        /// </summary>
        public async Task<Note> UpdateContents(Note note, ResourceUserRef user, string title, string text)
        {
            return await UpdatePropertiesAsync(
                       w => w.DomainId == note.DomainId && w.Key == note.Key && !w.IsRemoved,
                       new[]
                       {
                           new KeyValuePair<Expression<Func<Note, object>>, object>(x => x.ModifiedBy, user),
                           new KeyValuePair<Expression<Func<Note, object>>, object>(x => x.ModifiedDate, DateTime.UtcNow),
                           new KeyValuePair<Expression<Func<Note, object>>, object>(x => x.Title, title),
                           new KeyValuePair<Expression<Func<Note, object>>, object>(x => x.Text, text)
                       },
                       new FindOneAndUpdateOptions<Note> {ReturnDocument = ReturnDocument.After}
                   );
        }

        /// <summary>
        /// Applies the caller's update to every note in the domain linked to the target. There is
        /// no IsRemoved condition, so removed notes are updated too.
        /// </summary>
        public async Task UpdateNoteLinks(string domainId, NoteLinkTargetType linkType, string targetId, UpdateDefinition<Note> updateDefinition, CancellationToken cancellationToken = default)
        {
            var filter = Builders<Note>.Filter.Where(note => note.DomainId == domainId && note.Links.Any(link => link.TargetId == targetId && link.Type == linkType));
            await Entities.UpdateManyAsync(filter, updateDefinition, cancellationToken: cancellationToken);
        }
    }
}
