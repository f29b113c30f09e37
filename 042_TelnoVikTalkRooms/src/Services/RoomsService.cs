/*
 * Manages rooms kept in a repository: it reads them by name, stream key, SIP number or unique
 * name, builds new rooms from a domain's default template, and writes changes back as
 * field-by-field patches. Most mutating methods first change the Room object and then pass a list
 * of (field expression, value) pairs to the private CreateOrUpdate. That method adds ModifiedBy
 * and Modified, then either patches the stored document by Id or, for a room not yet stored,
 * inserts it and falls back to patching a room another request inserted first. Inserts and patches
 * made through TryCreateRoom, FindAndUpdate and AddOrGetByNameInternal are followed by an upsert
 * of an anonymous-access notification task whenever the room reports it needs one. SIP and pin
 * writes instead pass the whole room to UpdateAsync and create no notification task.
 */
using System.Linq.Expressions;
using Backyard.Data.Extensions;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Rooms.Data;
using TelnoVik.Talk.Rooms.Entities;
using TelnoVik.Talk.Rooms.Entities.ChatChannels;
using TelnoVik.Talk.Rooms.Exceptions;
using TelnoVik.Talk.Rooms.Extensions;
using TelnoVik.Talk.Rooms.Translation;
using TelnoVik.Talk.Rooms.Translation.Entities;
using TelnoVik.Talk.Rooms.Utils;

namespace TelnoVik.Talk.Rooms.Services
{
    /// <summary>
    /// The dependencies live only as primary-constructor parameters. The rooms repository serves
    /// every room read and write, roomTemplateService is used only when building a default room,
    /// and the notification repository is written only by
    /// AddAnonymousAccessNotificationTaskIfRequired.
    /// </summary>
    public class RoomsService(IRoomsRepository rooms,
                              IRoomTemplateService roomTemplateService,
                              IAnonymousAccessNotificationTasksRepository anonymousAccessNotificationTasksRepository)
        : IRoomsService, IRoomGetService
    {
        /// <summary>
        /// IsInMemoryRoom chooses the path. For a room not yet stored, CreateRoom inserts it and
        /// throws if the name is taken. It does not merge into the existing room the way the
        /// private overload does. For a stored room, Update writes its fixed set of fields.
        /// </summary>
        public async Task<Room> CreateOrUpdate(Owner owner, Room room)
        {
            if (room.IsInMemoryRoom)
                return await CreateRoom(owner, room);
            return await Update(owner, room);
        }

        /// <summary>
        /// AppendModerators changes the object first. The patch then writes the whole Moderators
        /// collection as it now stands, together with ModifiedBy and Modified.
        /// </summary>
        public async Task<Room> AppendModerators(Owner modifiedBy, Room room, params RoomModerator[] addedModerators)
        {
            room.AppendModerators(addedModerators);
            return await CreateOrUpdate(room, modifiedBy,
                                        [
                                            new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                x => x.Moderators, room.Moderators)
                                        ]);
        }

        /// <summary>
        /// Same pattern as AppendModerators: the removal happens on the object, then the full
        /// remaining Moderators collection is written.
        /// </summary>
        public async Task<Room> RemoveModerator(Owner modifiedBy, Room room, RoomModerator removedModerator)
        {
            room.RemoveModerator(removedModerator);
            return await CreateOrUpdate(room, modifiedBy,
                                        [
                                            new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                x => x.Moderators, room.Moderators)
                                        ]);
        }

        /// <summary>
        /// A missing settings object is treated as an empty list with Enabled set to true. For
        /// example, null settings become Enabled = true with AllowedUsers = [user].
        /// ChatChannelUserRef is a record, so Union drops the new user when an equal entry is
        /// already present.
        /// </summary>
        public async Task<Room> AppendChatChannelAllowedUser(Owner modifiedBy, Room room, ChatChannelUserRef user)
        {
            var addUsers = new[] { user };
            var allowedUsers = (room.ChatChannelSettings?.AllowedUsers ?? Array.Empty<ChatChannelUserRef>())
                               .Union(addUsers).ToArray();
            var chatChannelSettings = new ChatChannelRoomsSettings(room.ChatChannelSettings?.Enabled ?? true,
                                                                   allowedUsers);
            room.ChatChannelSettings = chatChannelSettings;
            return await CreateOrUpdate(room, modifiedBy,
                                        [
                                            new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                x => x.ChatChannelSettings, chatChannelSettings)
                                        ]);
        }

        /// <summary>
        /// With no allowed-user list there is nothing to remove, so the room is returned as is and
        /// nothing is written. Otherwise the filtered list is written even when no entry matched.
        /// </summary>
        public async Task<Room> RemovedChatChannelAllowedUser(Owner modifiedBy, Room room, ChatChannelUserRef user)
        {
            if (room.ChatChannelSettings?.AllowedUsers is null)
                return room;

            // The with expression copies the settings record and keeps its Enabled flag; only
            // AllowedUsers is replaced.
            var chatChannelSettings = room.ChatChannelSettings with
                                      {
                                          AllowedUsers = room.ChatChannelSettings.AllowedUsers
                                                             .Where(u =>
                                                                    {
                                                                        // Entries are matched by identifier, not by record
                                                                        // equality, so an entry whose AnonymousName has
                                                                        // since changed is still removed. An anonymous user
                                                                        // is compared by AnonymousId, anyone else by
                                                                        // UserKey, and every matching entry is dropped.
                                                                        return user.IsAnonymous()
                                                                                   ? u.AnonymousId != user.AnonymousId
                                                                                   : u.UserKey != user.UserKey;
                                                                    })
                                                             .ToArray(),
                                      };
            room.ChatChannelSettings = chatChannelSettings;
            return await CreateOrUpdate(room, modifiedBy,
                                        [
                                            new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                x => x.ChatChannelSettings, chatChannelSettings)
                                        ]);
        }

        public async Task<Room> UpdateSessionHalls(Owner modifiedBy, Room room, SessionHall[] sessionHalls)
        {
            // The given array replaces all session halls; the patch carries the same array.
            room.SessionHalls = sessionHalls;
            return await CreateOrUpdate(room, modifiedBy,
                                        [
                                            new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                x => x.SessionHalls, sessionHalls)
                                        ]);
        }

        public async Task<Room> UpdateSimultaneousTranslation(Owner modifiedBy, Room room,
                                                              SimultaneousTranslation simultaneousTranslation)
        {
            // The whole SimultaneousTranslation object is replaced, language pairs and translators
            // included.
            room.SimultaneousTranslation = simultaneousTranslation;
            return await CreateOrUpdate(room, modifiedBy,
                                        [
                                            new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                x => x.SimultaneousTranslation, simultaneousTranslation)
                                        ]);
        }

        public async Task<Room> UpdateAiScenarios(Owner modifiedBy, Room room, string[] scenarioIds)
        {
            room.SetAiScenarios(scenarioIds);
            // The patch stores scenarioIds exactly as passed, next to whatever SetAiScenarios did
            // to the object.
            return await CreateOrUpdate(room, modifiedBy,
                                        [
                                            new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                x => x.AiScenarioIds, scenarioIds)
                                        ]);
        }

        public async Task<List<Room>> GetByNames(string domainId, string[] roomNames)
        {
            // The filter runs in the repository query. Names with no room are simply missing from
            // the result, and an empty roomNames array yields an empty list.
            return await rooms.GetAll()
                              .Where(x => x.DomainId == domainId && roomNames.Contains(x.RoomName))
                              .ToListAsync();
        }

        /// <summary>
        /// The rooms of the given names whose name or title contains the query (any case); an empty query keeps them
        /// all.
        /// </summary>
        public async Task<IDictionary<string, Room>> GetByNames(string domainId, string[] roomNames, string? query)
        {
            // Name and title filtering happens in memory after the database lookup. A null Title
            // counts as no match.
            var found = await GetByNames(domainId, roomNames);
            // ToDictionary keys the result by RoomName and throws if two returned rooms share a
            // name.
            return found.Where(x => string.IsNullOrEmpty(query)
                                    || x.RoomName.Contains(query, StringComparison.OrdinalIgnoreCase)
                                    || x.Title?.Contains(query, StringComparison.OrdinalIgnoreCase) == true)
                        .ToDictionary(x => x.RoomName);
        }

        public async Task<Room?> GetByName(string domainId, string roomName)
        {
            return await GetByNameInternal(domainId, roomName);
        }

        /// <summary>
        /// A null readPreference uses the repository as configured. The post-conflict lookups pass
        /// PrimaryPreferred so that a room another request has just inserted is read from the
        /// primary.
        /// </summary>
        private async Task<Room?> GetByNameInternal(string domainId, string roomName,
                                                    ReadPreference? readPreference = null)
        {
            return await (readPreference is null ? rooms : rooms.WithReadPreference(readPreference))
                         .GetAll()
                         .FirstOrDefaultAsync(x => x.DomainId == domainId &&
                                                   x.RoomName == roomName);
        }

        public Task<Room?> GetByStreamKey(string streamKey)
        {
            // The lookup is by stream key alone, with no domain filter, and returns the first
            // match.
            return rooms.GetAll()
                        .FirstOrDefaultAsync(x => x.StreamKey == streamKey);
        }

        public async Task<Room?> GetOrCreateByName(UserDomain domain, string conferenceName,
                                                   bool ignoreDefaultSettings = false)
        {
            // The conference name is parsed so that only its RoomName part is used for lookup and
            // creation.
            var conferenceRoom = ConferenceRoom.Parse(conferenceName);
            var initialRoom = await GetByName(domain.Id, conferenceRoom.RoomName);

            // This flag decides two things below: whether an anonymous-access expiry forces a new
            // room to be saved, and whether access is forced open.
            var canChangeAnonymousAccess = domain.Features.Conferencing.EnableAnonymousDisabling;

            // A new default room is saved only if it carries a SIP number, a pin, or an anonymous
            // expiry the domain may change. Otherwise it is returned without being stored, and a
            // later CreateOrUpdate with that object inserts it.
            if (initialRoom is null)
            {
                initialRoom = await CreateDefaultRoom(domain, conferenceRoom.RoomName, ignoreDefaultSettings);
                if (initialRoom.SipEnabled ||
                    initialRoom.PinEnabled ||
                    (initialRoom.AnonymousAccessExpirationDate is not null && canChangeAnonymousAccess))
                    initialRoom = await AddOrGetByNameInternal(domain, initialRoom, conferenceRoom);
            }

            // This covers both found and new rooms, but only the returned object changes. No write
            // follows here.
            if (!canChangeAnonymousAccess)
                initialRoom.SetAnonymousAccess(DateTime.MaxValue);

            return initialRoom;
        }

        public Task<Room?> GetBySipNumber(string sipNumber, bool includeDisabledSipNumbers = false)
        {
            // By default a room matches only while its SIP is enabled. GenerateUniqueSipNumber
            // includes disabled rooms so it never hands out a number a disabled room still holds.
            if (!includeDisabledSipNumbers)
            {
                return rooms.GetAll()
                            .FirstOrDefaultAsync(x => x.SipNumber == sipNumber &&
                                                      x.SipEnabled);
            }

            return rooms.GetAll()
                        .FirstOrDefaultAsync(x => x.SipNumber == sipNumber);
        }

        public async Task<Room> EnableRoomSipNumber(Room room)
        {
            // A room that already has SIP enabled gets a freshly generated number. A disabled room
            // gets its previous number back. For example, a disabled room with SipNumber
            // "123456789" keeps it, while an enabled one gets a new number.
            var newSipNumber = room.SipEnabled
                                   ? await GenerateUniqueSipNumber()
                                   : room.SipNumber;

            // A disabled room that never had a number falls through to generation here.
            newSipNumber = string.IsNullOrEmpty(newSipNumber)
                               ? await GenerateUniqueSipNumber()
                               : newSipNumber;
            room.SetSipNumber(newSipNumber);
            // The whole room object is written, not a patch, so ModifiedBy and Modified are left
            // as they were on the object.
            await rooms.UpdateAsync(room);
            return room;
        }

        public async Task<Room> DisableSip(Room room)
        {
            // The change is made on the object and then written as a whole document.
            room.DisableSip();
            await rooms.UpdateAsync(room);
            return room;
        }

        public async Task<Room[]> GetByRoomUniqueNames(RoomUniqueName[] roomNames,
                                                       CancellationToken cancellationToken = default,
                                                       bool streamRoomsOnly = false)
        {
            return await rooms.FindByRoomUniqueNames(roomNames, cancellationToken, streamRoomsOnly);
        }

        public async Task<Room> SetPinCode(Room room, string? pinCode)
        {
            // A null or empty pin code removes protection instead of storing an empty pin.
            if (string.IsNullOrEmpty(pinCode))
                room.RemovePinCode();
            else
                room.SetPinCode(pinCode);

            await rooms.UpdateAsync(room);
            return room;
        }

        public async Task<Room> RemovePinCode(Room room)
        {
            room.RemovePinCode();
            await rooms.UpdateAsync(room);
            return room;
        }

        public bool VerifyPinCode(Room room, string? pinCode)
        {
            // No write happens here. An unprotected room accepts any input, including null.
            // PinCode rooms compare ordinally, so two null pins count as equal. Any other security
            // type throws.
            return room.SecurityType switch
            {
                RoomSecurityType.None => true,
                RoomSecurityType.PinCode => string.Equals(room.PinCode, pinCode),
                _ => throw new ArgumentOutOfRangeException(nameof(room), room.SecurityType,
                                                           "Некорректный тип защиты комнаты")
            };
        }

        /// <summary>
        /// The stream key goes through the private CreateOrUpdate. For a room not yet stored, this
        /// inserts it or patches a concurrently inserted one, and the key returned is the one on
        /// the room that call returns.
        /// </summary>
        public async Task<string?> TrySetStreamKey(Room room, string streamKey, Owner modifiedBy)
        {
            room.StreamKey = streamKey;
            var modifiedRoom = await CreateOrUpdate(room, modifiedBy,
                                                    [
                                                        new KeyValuePair<Expression<Func<Room, object>>, object>(
                                                            x => x.StreamKey, streamKey)
                                                    ]);
            return modifiedRoom.StreamKey;
        }

        public Task DeleteUserFromModerators(string domainId, string userKey)
            => rooms.DeleteUserFromModeratorsAsync(domainId, userKey);

        /// <summary>
        /// The query selects every room in the domain with at least one moderator holding
        /// oldUserKey. The rooms are then patched one at a time. Rooms written before a failing
        /// write keep the new key, and ModifiedBy and Modified are not updated.
        /// </summary>
        public async Task ChangeModeratorUserKey(UserDomain domain, string oldUserKey, string newUserKey)
        {
            var allRoomsWithUserModerators = await rooms.GetAll()
                                                        .Where(x => x.DomainId == domain.Id &&
                                                                    x.Moderators != null &&
                                                                    x.Moderators.Any(m => m.UserKey == oldUserKey))
                                                        .ToArrayAsync();
            foreach (var room in allRoomsWithUserModerators)
            {
                // Moderators are changed in place on the loaded objects, then the whole list is
                // written back by room Id.
                foreach (var moderator in room.Moderators)
                    if (moderator.UserKey == oldUserKey)
                        moderator.ChangeUserKey(newUserKey);

                await rooms.FindOneAndUpdate(
                    room.Id,
                    [
                        new KeyValuePair<Expression<Func<Room, object>>, object>(
                            x => x.Moderators, room.Moderators)
                    ]);
            }
        }

        public async Task<Room> EnsureRoom(string domainId, string roomName)
        {
            // Same lookup as GetByName, but a missing room becomes a RoomNotFoundException instead
            // of null.
            var room = await GetByName(domainId, roomName);
            if (room is null)
                throw new RoomNotFoundException($"Комната ид={roomName} не найдена");

            return room;
        }

        /// <summary>
        /// A missing room is silently ignored. Each of the four places that can hold the anonymous
        /// user adds its own patch entry only when it matched, and a single FindOneAndUpdate writes
        /// them all at the end. Only the first matching moderator is renamed, while every match in
        /// halls, translators and allowed users is renamed.
        /// </summary>
        public async Task UpdateAnonymousName(string domainId, string roomName,
                                              string anonymousId, string newAnonymousName)
        {
            var room = await GetByName(domainId, roomName);
            if (room is null)
                return;

            var update = new List<KeyValuePair<Expression<Func<Room, object>>, object>>();

            // Moderators are objects changed in place, so the renamed entry is already inside
            // room.Moderators when that collection is added to the patch.
            var moderatorForUpdate = room.Moderators?.FirstOrDefault(m => m.AnonymousId == anonymousId);
            if (moderatorForUpdate is not null)
            {
                moderatorForUpdate.AnonymousName = newAnonymousName;
                update.Add(new KeyValuePair<Expression<Func<Room, object>>, object>(x => x.Moderators,
                                                                                    room.Moderators));
            }

            // A null SessionHalls yields null here and halls with null participant lists are
            // skipped, so both cases add nothing to the patch.
            var matchingUserRefs = room.SessionHalls?
                                       .Where(sh => sh.ParticipantsUsersRefs != null)
                                       .SelectMany(sh => sh.ParticipantsUsersRefs)
                                       .Where(userRef => userRef.AnonymousId == anonymousId)
                                       .ToArray();
            if (matchingUserRefs is { Length: > 0 })
            {
                foreach (var userRef in matchingUserRefs)
                    userRef.AnonymousName = newAnonymousName;

                update.Add(new KeyValuePair<Expression<Func<Room, object>>, object>(x => x.SessionHalls,
                                                                                    room.SessionHalls));
            }

            var translatorForUpdate = room.SimultaneousTranslation?.LanguagePairs
                                          .SelectMany(lp => lp.Translators)
                                          .Where(t => t.AnonymousId == anonymousId)
                                          .ToArray();
            // Translators are renamed in place inside the language pairs, and the whole
            // SimultaneousTranslation object is written.
            if (translatorForUpdate is { Length: > 0 })
            {
                foreach (var translator in translatorForUpdate)
                    translator.AnonymousName = newAnonymousName;

                update.Add(new KeyValuePair<Expression<Func<Room, object>>, object>(x => x.SimultaneousTranslation,
                                                                                    room.SimultaneousTranslation));
            }

            // The pattern is true only when the list exists and contains the user, so null
            // settings or a null list skip this step.
            if (room.ChatChannelSettings?.AllowedUsers?.Any(u => u.AnonymousId == anonymousId) is true)
            {
                // ChatChannelUserRef is a record, so matching entries are rebuilt with with
                // instead of being changed in place, and the settings record is then replaced.
                var updatedAllowedUsers = room.ChatChannelSettings.AllowedUsers
                                              .Select(u => u.AnonymousId == anonymousId
                                                               ? u with { AnonymousName = newAnonymousName }
                                                               : u)
                                              .ToArray();
                var chatChannelSettings = room.ChatChannelSettings with { AllowedUsers = updatedAllowedUsers };
                room.ChatChannelSettings = chatChannelSettings;
                update.Add(new KeyValuePair<Expression<Func<Room, object>>, object>(
                               x => x.ChatChannelSettings, chatChannelSettings));
            }

            // When nothing matched, no write is made at all.
            if (update.Count > 0)
                await rooms.FindOneAndUpdate(room.Id, update);
        }

        private async Task<Room> CreateRoom(Owner owner, Room room)
        {
            // A false result from the insert means the name is already taken. Unlike the private
            // CreateOrUpdate, this path throws EntityAlreadyExistsException logged at Warning
            // level.
            var (created, createdRoom) = await TryCreateRoom(owner, room);
            return created
                       ? createdRoom!
                       : throw new
                             EntityAlreadyExistsException("Комната с таким названием уже существует", LogLevel.Warning);
        }

        private async Task<(bool Created, Room? Room)> TryCreateRoom(Owner owner, Room room)
        {
            // The creator is stamped before the insert attempt, so the object stays stamped even
            // when the insert is refused.
            room.AddCreateBy(owner);

            // The notification task is created only after a successful insert, so a refused insert
            // leaves no task behind.
            var created = await rooms.TryAdd(room);
            if (!created)
                return (false, null);

            await AddAnonymousAccessNotificationTaskIfRequired(room);

            return (true, room);
        }

        private async Task AddAnonymousAccessNotificationTaskIfRequired(Room room)
        {
            // The null-forgiving Value below relies on this check passing only for rooms with an
            // expiration date.
            if (!room.NeedToNotifyAnonymousAccessExpiration())
                return;

            var notificationTask = new AnonymousAccessNotificationTask
                                   {
                                       DomainId = room.DomainId,
                                       RoomName = room.RoomName,
                                       AnonymousAccessExpirationDate = room.AnonymousAccessExpirationDate!.Value,
                                   };

            // The task is paired with a filter on DomainId and RoomName. A later call for the same
            // room targets the task found by that filter and carries the room's current expiration
            // date.
            await anonymousAccessNotificationTasksRepository.UpsertAll(
                [
                (notificationTask,
                 Builders<AnonymousAccessNotificationTask>.Filter.Where(task => task.DomainId == room.DomainId &&
                                                                                task.RoomName == room.RoomName))
                ]);
        }

        private async Task<Room> Update(Owner owner, Room modifiedRoom)
        {
            // A full edit writes this fixed field set. Null values such as a missing Title are
            // written as well. SessionHalls, SimultaneousTranslation, AiScenarioIds, StreamKey,
            // SIP and pin are not in the set and change only through their own methods.
            var updateDefinition = new List<KeyValuePair<Expression<Func<Room, object>>, object>>
                                   {
                                       new(x => x.Title, modifiedRoom.Title),
                                       new(x => x.Description, modifiedRoom.Description),
                                       new(x => x.AnonymousAccessExpirationDate,
                                           modifiedRoom.AnonymousAccessExpirationDate),
                                       new(x => x.AnonymousAccessModifiedDate,
                                           modifiedRoom.AnonymousAccessModifiedDate),
                                       new(x => x.VideoPolicy, modifiedRoom.VideoPolicy),
                                       new(x => x.AudioPolicy, modifiedRoom.AudioPolicy),
                                       new(x => x.ScreenSharePolicy, modifiedRoom.ScreenSharePolicy),
                                       new(x => x.Modified, DateTime.UtcNow),
                                       new(x => x.EnableSessionHall, modifiedRoom.EnableSessionHall),
                                       new(x => x.DisableHallsMoves, modifiedRoom.DisableHallsMoves),
                                       new(x => x.EnableLobby, modifiedRoom.EnableLobby),
                                       new(x => x.ModifiedBy, owner),
                                       new(x => x.ShowSpeakerInfo, modifiedRoom.ShowSpeakerInfo),
                                       new(x => x.SoundpadEnabled, modifiedRoom.SoundpadEnabled),
                                       new(x => x.DisableVirtualBackgrounds, modifiedRoom.DisableVirtualBackgrounds),
                                       new(x => x.MaskingSettings, modifiedRoom.MaskingSettings),
                                       new(x => x.AutoRunDeepFakeDetection, modifiedRoom.AutoRunDeepFakeDetection),
                                   };

            // Chat settings and moderators are written only when present, so an edit object that
            // leaves them null does not clear the stored values.
            if (modifiedRoom.ChatChannelSettings is not null)
            {
                updateDefinition.Add(new KeyValuePair<Expression<Func<Room, object>>, object>(
                                         x => x.ChatChannelSettings, modifiedRoom.ChatChannelSettings));
            }

            if (modifiedRoom.Moderators is not null)
            {
                updateDefinition.Add(new KeyValuePair<Expression<Func<Room, object>>, object>(
                                         x => x.Moderators, modifiedRoom.Moderators));
            }

            return await FindAndUpdate(modifiedRoom.Id, updateDefinition);
        }

        private async Task<Room> CreateOrUpdate(Room room, Owner modifiedBy, IEnumerable<KeyValuePair<Expression<Func<Room, object>>, object>> updateDefinition)
        {
            // ModifiedBy and Modified are added to every caller's patch. Union compares the pairs
            // by their expression instances, which are all distinct, so in effect it appends the
            // two entries.
            var resultUpdateDefinition = updateDefinition.Union(new[]
                                                                {
                                                                    new KeyValuePair<Expression<Func<Room, object>>,
                                                                        object>(
                                                                        x => x.ModifiedBy, modifiedBy),
                                                                    new KeyValuePair<Expression<Func<Room, object>>,
                                                                        object>(
                                                                        x => x.Modified, DateTime.UtcNow)
                                                                });
            // A stored room is patched by Id, and only the given fields change.
            if (!room.IsInMemoryRoom)
                return await FindAndUpdate(room.Id, resultUpdateDefinition);

            // A room not yet stored is inserted whole, with the change already applied to the
            // object, so no patch is needed when the insert succeeds.
            var (created, createdRoom) = await TryCreateRoom(modifiedBy, room);
            if (created)
                return createdRoom!;

            // The insert was refused because another request stored a room with this name first.
            // That room is read back from the primary, and the same patch is applied to it.
            var createdConcurrentlyRoom = await GetByNameInternal(room.DomainId, room.RoomName,
                                                                  ReadPreference.PrimaryPreferred);
            if (createdConcurrentlyRoom is null)
                throw new RoomNotFoundException($"Комната {room.RoomName} не найдена");

            // The patch is applied by the Id of the room read back above, since the in-memory
            // room was never stored.
            return await FindAndUpdate(createdConcurrentlyRoom.Id, resultUpdateDefinition);
        }

        private async Task<Room> FindAndUpdate(string roomId, IEnumerable<KeyValuePair<Expression<Func<Room, object>>, object>> resultUpdateDefinition)
        {
            // The notification check runs on the room returned by the repository, not on the
            // caller's object.
            var updatedRoom = await rooms.FindOneAndUpdate(roomId, resultUpdateDefinition);
            await AddAnonymousAccessNotificationTaskIfRequired(updatedRoom);
            return updatedRoom;
        }

        private async Task<string> GenerateUniqueSipNumber()
        {
            // There are up to six attempts, each one digit longer, from 9 digits (i = 0) to 14
            // digits (i = 5). A number counts as free only when no room holds it, enabled or not.
            for (var i = 0; i < 6; i++)
            {
                var number = RandomExtension.GenerateNumber(9 + i);
                var room = await GetBySipNumber(number, includeDisabledSipNumbers: true);
                if (room is null)
                    return number;
            }

            // All six candidates were already taken.
            throw new Exception("Не удалось сгенерировать уникальный sip номер");
        }

        private async Task<Room> CreateDefaultRoom(UserDomain domain, string roomName, bool ignoreDefaultSettings)
        {
            // With ignoreDefaultSettings the bare Room.CreateNew result is returned and the domain
            // template is not fetched.
            var room = Room.CreateNew(domain.Id, roomName);
            if (ignoreDefaultSettings)
                return room;

            // The default room is built in memory only; saving is up to the caller.
            var roomTemplate = await roomTemplateService.GetDefaultRoomTemplate(domain);
            await ApplyTemplateToRoom(domain, room, roomTemplate);

            return room;
        }

        private async Task ApplyTemplateToRoom(UserDomain domain, Room room, RoomTemplate roomTemplate)
        {
            room.EnableLobby = roomTemplate.EnableLobby;

            room.AudioPolicy = roomTemplate.AudioPolicy;

            room.VideoPolicy = roomTemplate.VideoPolicy;

            room.ScreenSharePolicy = roomTemplate.ScreenSharePolicy;

            // Chat starts with the template's enabled flag and no allowed-user list.
            room.ChatChannelSettings = new ChatChannelRoomsSettings(roomTemplate.ChatChannelsEnabled, null);

            room.ShowSpeakerInfo = roomTemplate.ShowSpeakerInfo;

            room.SoundpadEnabled = roomTemplate.SoundpadEnabled;

            // Only a positive duration sets anonymous access, expiring that long after now in UTC.
            // For example, a two-hour template time gives an expiry two hours from creation. Zero
            // or negative leaves it unset.
            if (roomTemplate.AnonymousAccessTime > TimeSpan.Zero)
                room.SetAnonymousAccess(DateTime.UtcNow.Add(roomTemplate.AnonymousAccessTime));

            if (roomTemplate.PinEnabled)
                room.SetPinCode(GeneratePinCode());

            // SIP needs both the template flag and the domain's incoming-call feature. A null Sip
            // feature counts as disabled.
            if (roomTemplate.SipEnabled && domain.Features.Sip?.EnableIncomingCalls == true)
            {
                var newSipNumber = await GenerateUniqueSipNumber();
                room.SetSipNumber(newSipNumber);
            }

            // Masking settings are set only when the domain has masking enabled and the room was
            // given an anonymous expiry above. The template's settings are used if present,
            // otherwise the default ones.
            if (domain.Features.UserAttributes.MaskingEnabled)
            {
                if (room.AnonymousAccessExpirationDate is not null)
                {
                    room.MaskingSettings = roomTemplate.MaskingSettings ??
                                           Platform.Users.Domain.Masking.MaskingSettings.CreateDefault();
                }
            }
        }

        private string GeneratePinCode()
        {
            // Pin codes are four-digit numbers from the same generator used for SIP numbers.
            return RandomExtension.GenerateNumber(4);
        }

        private async Task<Room> AddOrGetByNameInternal(UserDomain domain, Room room, ConferenceRoom conferenceRoom)
        {
            // Unlike TryCreateRoom, no creator is stamped before this insert.
            var created = await rooms.TryAdd(room);
            if (created)
            {
                await AddAnonymousAccessNotificationTaskIfRequired(room);
                return room;
            }

            // A refused insert means another request stored the room first, so it is read back
            // from the primary. A ConflictException logged at Error level is thrown if even that
            // read finds nothing.
            var roomAfterAdded = await GetByNameInternal(domain.Id, conferenceRoom.RoomName,
                                                         ReadPreference.PrimaryPreferred) ??
                                throw new ConflictException("Произошла ошибка во время создания комнаты",
                                                            LogLevel.Error,
                                                            "Произошла ошибка во время создания комнаты {roomName} в пространстве {domainId}",
                                                            room.RoomName, room.DomainId);
            return roomAfterAdded;
        }
    }
}
