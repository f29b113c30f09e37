/*
 * Manages kiosk records stored in MongoDB and the kiosk-type platform user that each kiosk is
 * linked to through UserId. It covers creation and edits, status changes, device sync and
 * heartbeat, search and paging, wallpaper and screensaver cleanup, group moves, temporary codes,
 * and counters of skipped recurring meetings. Lookups by id, key, token or code feed the update
 * paths, which write only the changed fields and throw KioskUpdateException when no document was
 * updated. Heartbeats are not written at once: kiosks are queued in a batching processor whose
 * callback stamps LastActivityDate on all queued ids in one bulk write, so Dispose must be called
 * to release that processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data;
using Backyard.Data.Extensions;
using Microsoft.Extensions.Logging;

using MongoDB.Bson;
using MongoDB.Driver;

using Kontur.Utilities.Convertions.Time;

using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Kiosk.Api;
using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.Kiosk.Exceptions;
using TelnoVik.Talk.Kiosk.Exceptions.Groups;
using TelnoVik.Talk.Kiosk.Exceptions.TempKeys;
using TelnoVik.Talk.Kiosk.Gadget;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Permissions.Services;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;

namespace TelnoVik.Talk.Kiosk
{
    /// <summary>
    /// The only state the service owns is the heartbeat batching processor; everything else is
    /// injected repositories and services.
    /// </summary>
    public class KioskDaemonService : IKioskDaemonService, IDisposable
    {
        public const int MaxKioskDrinksCount = 20;

        public KioskDaemonService(IKioskRepository kioskDaemonRepository,
                                  IUsersService usersService,
                                  ILogger<KioskDaemonService> log,
                                  IUserRolesService userRolesService,
                                  IKioskGadgetService kioskGadgetService,
                                  IKioskGroupService kioskGroupService,
                                  IRepository<KioskTempKey> kioskTempKeyRepository,
                                  IKioskRecurrenceEventCancellationRepository kioskRecurrenceEventCancellationRepository)
        {
            _kioskDaemonRepository = kioskDaemonRepository;
            _usersService = usersService;
            _log = log;
            _userRolesService = userRolesService;
            _kioskGadgetService = kioskGadgetService;
            // Heartbeat queues kiosks here under their id, and KioskBatchUpdateProcess is passed
            // as the callback together with a one-minute period and this service's logger.
            _kioskDaemonBatching = new DbEntitiesBatchingProcessor<KioskDaemon>(KioskBatchUpdateProcess, 1.Minutes(), true, log);
            _kioskGroupService = kioskGroupService;
            _kioskTempKeyRepository = kioskTempKeyRepository;
            _kioskRecurrenceEventCancellationRepository = kioskRecurrenceEventCancellationRepository;
        }

        /// <summary>
        /// A null key is replaced by a generated 10-character key. A supplied key is lowercased for
        /// the duplicate check and must not already exist in the domain, otherwise
        /// KioskDaemonAlreadyExistsException is thrown before anything is created.
        /// </summary>
        public async Task<KioskDaemon> Create(UserDomain domain, Owner owner, string key, KioskDaemonCreateParameters parameters)
        {
            if (key == null)
                key = IdGenerator.Generate(10);
            else if (await GetByKey(domain.Id, key) != null)
                throw new KioskDaemonAlreadyExistsException(key);

            // A kiosk created Blocked is not checked against the tariff, matching
            // CountUnblockedKiosks. Any other status adds one to the current count: with
            // MaxKioskCount 5, four unblocked kiosks pass because 4 + 1 is not above 5, while five
            // fail because 5 + 1 is.
            if (parameters.Status is not KioskDaemonStatus.Blocked)
                await CheckTariffKioskCount(domain, 1);

            // The user is created before the kiosk is stored. A mailbox already taken by another
            // user therefore stops creation with nothing saved.
            var kioskUser = await CreateKioskUser(domain, parameters.Title, parameters.CalendarMailbox);
            var kioskDaemon = KioskDaemon.Create(domain, owner, key, kioskUser.Id, parameters.Title,
                                                 parameters.Description, parameters.CalendarMailbox, parameters.Configuration,
                                                 parameters.TempKey, parameters.Status, parameters.GroupKey, parameters.IgnoreMassUpdate);
            await _kioskDaemonRepository.AddAsync(kioskDaemon);
            return kioskDaemon;
        }

        /// <summary>
        /// Applies the edits in memory through Modify and then writes only the listed fields, not
        /// the whole document. Fields such as Status, Token or StatusNotificationUnits that were
        /// changed elsewhere meanwhile are therefore kept.
        /// </summary>
        public async Task<KioskDaemon> Update(UserDomain domain, Owner owner, string id, KioskDaemonUpdateParameters updateParameters)
        {
            var kioskDaemon = await EnsureById(domain.Id, id);

            kioskDaemon.Modify(owner, updateParameters.Title, updateParameters.Description, updateParameters.CalendarMailbox,
                               updateParameters.Configuration, updateParameters.IgnoreMassUpdate);

            var updateDefinition = Builders<KioskDaemon>.Update
                                                        .Set(k => k.ModifiedBy, kioskDaemon.ModifiedBy)
                                                        .Set(k => k.Title, kioskDaemon.Title)
                                                        .Set(k => k.Description, kioskDaemon.Description)
                                                        .Set(k => k.CalendarMailbox, kioskDaemon.CalendarMailbox)
                                                        .Set(k => k.Configuration, kioskDaemon.Configuration)
                                                        .Set(k => k.Modified, kioskDaemon.Modified)
                                                        .Set(k => k.IgnoreMassUpdate, kioskDaemon.IgnoreMassUpdate);
            // A kiosk stored without a linked user gets one now, and UserId joins the same update.
            // Otherwise the existing kiosk user's name and mailbox are brought in line with the
            // new title and mailbox, which may throw if the mailbox belongs to another user.
            if (string.IsNullOrEmpty(kioskDaemon.UserId))
            {
                var kioskUser = await CreateKioskUser(domain, updateParameters.Title, updateParameters.CalendarMailbox);
                kioskDaemon.UserId = kioskUser.Id;
                updateDefinition = updateDefinition.Set(k => k.UserId, kioskDaemon.UserId);
            }
            else
                await UpdateKioskUser(domain, kioskDaemon.UserId, updateParameters.Title, updateParameters.CalendarMailbox);

            // The update is matched by kiosk id; if the repository reports nothing updated,
            // KioskUpdateException is thrown and the skip counters are left untouched.
            await UpdateKioskFields(kioskDaemon.Id, updateDefinition);

            // Skip counters only apply while check-in and recurrence removal are both on. If
            // either is off, or Configuration or CheckIn is null, this kiosk's stored counters are
            // deleted, so a later re-enable starts counting from zero.
            if (kioskDaemon.Configuration?.CheckIn?.IsEnabled != true || kioskDaemon.Configuration?.CheckIn?.RecurrenceEventRemoveEnabled != true)
                await DeleteKioskRecurrenceEventsCancellations(domain.Id, id);

            return kioskDaemon;
        }

        /// <summary>
        /// Changes the status with an optimistic check: the update filter requires the stored
        /// status to still equal the status this object carried, so of two concurrent changes from
        /// the same starting status only one matches. Returns true only when this call changed the
        /// document.
        /// </summary>
        public async Task<bool> TryChangeKioskStatus(KioskDaemon kioskDaemon, KioskDaemonStatus status)
        {
            var savedStatus = kioskDaemon.Status;

            // Same status as before: nothing is written and gadgets are not notified.
            if (savedStatus == status)
                return false;

            // The object takes the new status before the write because NotifyStatusUpdate reads it
            // from the object.
            kioskDaemon.ModifyActivityStatus(status);

            // The kiosk is matched by domain and key rather than by id.
            var updated = await _kioskDaemonRepository.TryUpdateMany(x => x.DomainId == kioskDaemon.DomainId
                                                                          && x.Key == kioskDaemon.Key
                                                                          && x.Status == savedStatus,
                                                                     Builders<KioskDaemon>.Update.Set(x => x.Status, status));
            if (updated)
            {
                await NotifyStatusUpdate(kioskDaemon, savedStatus);
                return true;
            }

            // The stored status had already changed, so it is reloaded and copied onto the
            // caller's object, which then shows the status that won. If the kiosk no longer
            // exists, the object keeps the status set above and false is returned.
            var updatedKiosk = await _kioskDaemonRepository.GetAll().Where(x => x.DomainId == kioskDaemon.DomainId
                                                                                && x.Key == kioskDaemon.Key)
                                                           .FirstOrDefaultAsync();
            if (updatedKiosk == null)
                return false;

            kioskDaemon.ModifyActivityStatus(updatedKiosk.Status);
            return false;
        }

        /// <summary>
        /// Appends the unit to every kiosk of the domain that has no entry with the same UserKey
        /// and Email, so repeating the call adds no duplicate. Only a bulk write exception from the
        /// driver yields false; it is logged with the unit's text.
        /// </summary>
        public async Task<bool> TryAddNotificationUnitToAllKiosks(UserDomain domain, KioskNotificationUnit notificationUnit)
        {
            var filter = Builders<KioskDaemon>.Filter.And(Builders<KioskDaemon>.Filter.Where(x => x.DomainId == domain.Id),
                                                          Builders<KioskDaemon>.Filter.Not(
                                                              Builders<KioskDaemon>.Filter.ElemMatch(x => x.StatusNotificationUnits,
                                                                                                     x => x.UserKey == notificationUnit.UserKey
                                                                                                          && x.Email == notificationUnit.Email)));
            var update = Builders<KioskDaemon>.Update.Push(x => x.StatusNotificationUnits, notificationUnit);
            try
            {
                await _kioskDaemonRepository.TryUpdateMany(filter, update);
            }
            catch (MongoBulkWriteException e)
            {
                _log.LogError(e, "Не удалось добавить {kioskNotificationUnit}", notificationUnit.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only kiosks of the domain holding an entry with the same UserKey and Email are selected
        /// for the pull. A bulk write exception is logged and turned into false.
        /// </summary>
        public async Task<bool> TryRemoveNotificationUnitFromAllKiosks(UserDomain domain, KioskNotificationUnit notificationUnit)
        {
            var filter = Builders<KioskDaemon>.Filter.And(Builders<KioskDaemon>.Filter.Where(x => x.DomainId == domain.Id),
                                                          Builders<KioskDaemon>.Filter.ElemMatch(x => x.StatusNotificationUnits,
                                                                                                 x => x.UserKey == notificationUnit.UserKey
                                                                                                      && x.Email == notificationUnit.Email));
            var update = Builders<KioskDaemon>.Update.Pull(x => x.StatusNotificationUnits, notificationUnit);
            try
            {
                await _kioskDaemonRepository.TryUpdateMany(filter, update);
            }
            catch (MongoBulkWriteException e)
            {
                _log.LogError(e, "Не удалось удалить {kioskNotificationUnit}", notificationUnit.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies one set of field changes to the chosen kiosks of the domain, skipping kiosks
        /// flagged IgnoreMassUpdate. Returns success plus the ids that matched. An empty definition
        /// list succeeds with no ids and without touching the database.
        /// </summary>
        public async Task<(bool, string[])> TryApplyMassUpdate(UserDomain domain,
                                                               Owner owner,
                                                               HashSet<string> kioskIds,
                                                               KioskDaemonMassUpdateParameters massUpdateParameters)
        {
            var utcNow = DateTime.UtcNow;
            // utcNow is taken once, so every definition built from the parameters carries the same
            // timestamp.
            var updateDefinitions = massUpdateParameters.GetUpdateDefinitions(owner, utcNow);
            if (updateDefinitions.Count == 0)
                return (true, []);

            var filter = Builders<KioskDaemon>.Filter
                                              .Where(x => x.DomainId == domain.Id && kioskIds.Contains(x.Id) &&
                                                          !x.IgnoreMassUpdate);
            // The ids are read with the same filter before the update. This lets the result and
            // the counter cleanup name the kiosks the filter selected.
            var kiosksToUpdate = await _kioskDaemonRepository.Find(filter);
            var processedKiosksIds = kiosksToUpdate.Select(k => k.Id).ToArray();
            try
            {
                // All definitions are combined into one update, so each matched document gets
                // every change in a single write.
                await _kioskDaemonRepository.TryUpdateMany(filter, Builders<KioskDaemon>.Update.Combine(updateDefinitions));
            }
            catch (MongoBulkWriteException e)
            {
                _log.LogError(e, "Не удалось применить массовые настройки киосков");
                return (false, []);
            }

            _log.LogInformation("Успешно выполнено массовое обновление {kioskCount} киосков", processedKiosksIds.Length);
            // Counters are cleared only when the mass update carries CheckIn with check-in or
            // recurrence removal turned off. A null CheckIn leaves them as they are.
            if (massUpdateParameters.CheckIn is {IsEnabled: false} or {RecurrenceEventRemoveEnabled: false})
                await DeleteKioskRecurrenceEventsCancellations(domain.Id, processedKiosksIds);

            return (true, processedKiosksIds);
        }

        /// <summary>
        /// Looks the kiosk up by key across all domains, then reports not found if it belongs to
        /// another domain, and refuses kiosks that are not activated or are blocked. Nothing is
        /// written here: the kiosk is queued under its id, and KioskBatchUpdateProcess later sets
        /// LastActivityDate for the whole batch.
        /// </summary>
        public async Task<KioskDaemon> Heartbeat(UserDomain domain, string key)
        {
            var kiosk = await GetByKey(key)
                     ?? throw new KioskDaemonNotFoundException(key, string.Format("Киоск с ключом {0} не найден", key));
            if (kiosk.DomainId != domain.Id)
                throw new KioskDaemonNotFoundException(key, string.Format("Киоск с ключом {0} не принадлежит пространству {1}", key, domain.ToUserFriendlyName()));

            if (kiosk.Status == KioskDaemonStatus.NotActivated)
                throw new KioskNotActivatedException(key);

            if (kiosk.Status == KioskDaemonStatus.Blocked)
                throw new KioskDisabledException(key, string.Format("Киоск с ключом {0} заблокирован", key));

            _kioskDaemonBatching.AddOrUpdateEntity(kiosk.Id, kiosk);
            LogTopLevelContextScope.Context
                                   .Set("kioskId", kiosk.Id)
                                   .Set("kioskKey", key);
            _log.LogInformation("Обновлено время последней активности киоска");
            return kiosk;
        }

        /// <summary>
        /// The domain object sets the date first, and the stored field is then written from it. A
        /// failed write raises KioskUpdateException.
        /// </summary>
        public async Task SetLastActivationDate(KioskDaemon kiosk, DateTime date)
        {
            kiosk.ModifyActivatedDate(date);
            await UpdateKioskField(kiosk.Id,
                                   k => k.LastActivateDate,
                                   () => kiosk.LastActivateDate);
        }

        /// <summary>
        /// Runs the same lookup and status checks as Heartbeat, then a tariff check. If the domain
        /// is over its limit or kiosks are disabled, the reported device data is still saved, but
        /// with status Blocked. The kiosk's gadgets are then blocked and the tariff exception is
        /// rethrown to the caller.
        /// </summary>
        public async Task<KioskDaemon> Sync(UserDomain domain, string key, KioskDaemonSyncParameters parameters)
        {
            var kioskDaemon = await GetByKey(key)
                           ?? throw new KioskDaemonNotFoundException(key, string.Format("Киоск с ключом {0} не найден", key));
            if (kioskDaemon.DomainId != domain.Id)
                throw new KioskDaemonNotFoundException(key, $"Киоск с ключом {key} не принадлежит пространству {domain.ToUserFriendlyName()}");

            if (kioskDaemon.Status == KioskDaemonStatus.NotActivated)
                throw new KioskNotActivatedException(key);

            if (kioskDaemon.Status == KioskDaemonStatus.Blocked)
                throw new KioskDisabledException(key, $"Киоск с ключом {key} заблокирован");

            LogTopLevelContextScope.Context
                                   .Set("kioskId", kioskDaemon.Id)
                                   .Set("kioskKey", key);

            try
            {
                // newEnabledCount is 0 because this kiosk already passed the Blocked check and is
                // counted as unblocked. With MaxKioskCount 5 and six unblocked kiosks, 6 > 5
                // throws and this kiosk is blocked, leaving five unblocked for the next sync.
                await CheckTariffKioskCount(domain);
            }
            catch (KioskTariffException)
            {
                kioskDaemon.ModifyForSync(parameters.MachineName,
                                          parameters.Version,
                                          parameters.CameraDevices,
                                          parameters.MicrophoneDevices,
                                          parameters.SpeakerDevices,
                                          parameters.ScreenDevices,
                                          parameters.FrontVersion,
                                          KioskDaemonStatus.Blocked);
                await UpdateKioskFields(kioskDaemon.Id, GetKioskUpdateDefinitionForSync(kioskDaemon));
                await _kioskGadgetService.BlockGadgetsByKiosk(kioskDaemon.DomainId, kioskDaemon.Id);
                // A bare throw rethrows the original tariff exception with its stack.
                throw;
            }

            kioskDaemon.ModifyForSync(parameters.MachineName,
                                      parameters.Version,
                                      parameters.CameraDevices,
                                      parameters.MicrophoneDevices,
                                      parameters.SpeakerDevices,
                                      parameters.ScreenDevices,
                                      parameters.FrontVersion);
            // GetKioskUpdateDefinitionForSync writes versions, device lists, LastActivityDate and
            // Status from the object in one update.
            await UpdateKioskFields(kioskDaemon.Id, GetKioskUpdateDefinitionForSync(kioskDaemon));
            _log.LogInformation("Киоск успешно синхронизирован");
            return kioskDaemon;
        }

        /// <summary>
        /// The token must resolve to a kiosk in domainId; only ConferenceStatus is then written.
        /// </summary>
        public async Task UpdateConferenceStatus(string domainId, string token, KioskConferenceStatus conferenceStatus)
        {
            var kioskDaemon = await EnsureByTokenInDomain(domainId, token);
            kioskDaemon.ModifyConferenceStatus(conferenceStatus);
            await UpdateKioskField(kioskDaemon.Id,
                                   k => k.ConferenceStatus,
                                   () => kioskDaemon.ConferenceStatus);
        }

        /// <summary>
        /// Resolved the same way as UpdateConferenceStatus; only the equipment check status field
        /// is written.
        /// </summary>
        public async Task UpdateCheckStatus(string domainId, string token, KioskEquipmentCheckStatus equipmentCheckStatus)
        {
            var kioskDaemon = await EnsureByTokenInDomain(domainId, token);
            kioskDaemon.ModifyEquipmentCheckStatus(equipmentCheckStatus);
            await UpdateKioskField(kioskDaemon.Id,
                                   k => k.KioskEquipmentCheckStatus,
                                   () => kioskDaemon.KioskEquipmentCheckStatus);
        }

        /// <summary>
        /// Replaces the kiosk's whole notification list, unlike the methods that push or pull a
        /// single unit across the domain. An id that is not a valid ObjectId makes GetById return
        /// null and surfaces as not found.
        /// </summary>
        public async Task UpdateStatusNotificationEmails(string domainId, string kioskId, List<KioskNotificationUnit> notificationUnits)
        {
            var kioskDaemon = await GetById(domainId, kioskId);
            if (kioskDaemon == null)
                throw new KioskDaemonNotFoundException(kioskId, $"Киоск с id {kioskId} не найден");
            if (kioskDaemon.DomainId != domainId)
                throw new KioskDaemonNotFoundException(kioskId, $"Киоск с id {kioskId} не принадлежит пространству");
            kioskDaemon.ModifyStatusNotificationEmails(notificationUnits);
            await UpdateKioskField(kioskDaemon.Id,
                                   k => k.StatusNotificationUnits,
                                   () => kioskDaemon.StatusNotificationUnits);
        }

        /// <summary>
        /// The kiosk document is deleted first. Then its linked user, if any, is marked deleted
        /// with the email cleared, so the mailbox no longer matches that user in the uniqueness
        /// check.
        /// </summary>
        public async Task Delete(UserDomain domain, string id)
        {
            var dbKioskDaemon = await EnsureById(domain.Id, id);
            await _kioskDaemonRepository.DeleteAsync(dbKioskDaemon);
            if (!string.IsNullOrEmpty(dbKioskDaemon.UserId))
                await DeleteKioskUser(domain, dbKioskDaemon.UserId);
        }

        /// <summary>
        /// Does nothing when a user is already linked. Otherwise it creates a user from the stored
        /// title and mailbox and writes only UserId.
        /// </summary>
        public async Task EnsureKioskUser(UserDomain domain, string kioskId)
        {
            var dbKioskDaemon = await EnsureById(domain.Id, kioskId);

            if (!string.IsNullOrEmpty(dbKioskDaemon.UserId))
                return;

            var kioskUser = await CreateKioskUser(domain, dbKioskDaemon.Title, dbKioskDaemon.CalendarMailbox);
            dbKioskDaemon.UserId = kioskUser.Id;
            await UpdateKioskField(dbKioskDaemon.Id,
                                   k => k.UserId,
                                   () => dbKioskDaemon.UserId);
        }

        /// <summary>
        /// Both date bounds are exclusive, and results are newest first unless ascendingOrder is
        /// set. A pageSize of zero or less falls back to 30. query is a substring match on
        /// MachineName or Title.
        /// </summary>
        public async Task<KioskDaemon[]> Get(UserDomain domain, DateTime? fromDate = null, DateTime? toDate = null, int pageSize = 0,
                                             bool ascendingOrder = false, string query = null)
        {
            var kiosks = _kioskDaemonRepository.GetAll().Where(x => x.DomainId == domain.Id);

            if (fromDate != null)
                kiosks = kiosks.Where(k => k.CreateDate > fromDate.Value);

            if (toDate != null)
                kiosks = kiosks.Where(k => k.CreateDate < toDate);

            if (!string.IsNullOrEmpty(query))
                kiosks = kiosks.Where(k => k.MachineName.Contains(query) || k.Title.Contains(query));

            kiosks = ascendingOrder ? kiosks.OrderBy(k => k.CreateDate) : kiosks.OrderByDescending(k => k.CreateDate);

            kiosks = kiosks.Take(pageSize > 0 ? pageSize : 30);

            return await kiosks.ToArrayAsync();
        }

        /// <summary>
        /// Orders by Priority and then Id, so Offset-based pages keep a stable order. The flag is
        /// true whenever the page came back full: with PageSize 30 and exactly 30 matches in total,
        /// the first page reports more and the next call returns nothing.
        /// </summary>
        public async Task<(KioskDaemon[], bool)> Search(UserDomain domain, SearchKioskRequest searchKioskRequest)
        {
            var kiosks = SearchInternal(domain, searchKioskRequest);

            var pageSize = searchKioskRequest.PageSize ?? 30;

            kiosks = kiosks.OrderBy(x => x.Priority)
                           .ThenBy(x => x.Id)
                           .Skip(searchKioskRequest.Offset ?? 0)
                           .Take(pageSize);

            var kioskDaemons = await kiosks.ToArrayAsync();
            return (kioskDaemons, kioskDaemons.Length == pageSize);
        }

        /// <summary>
        /// Applies the same filters as Search without ordering or paging, giving the total for the
        /// request.
        /// </summary>
        public async Task<int> Count(UserDomain domain, SearchKioskRequest searchKioskRequest)
        {
            var kiosks = SearchInternal(domain, searchKioskRequest);
            return await kiosks.CountAsync();
        }

        /// <summary>
        /// Distinct Version values among the domain's kiosks, computed by the query rather than in
        /// memory.
        /// </summary>
        public async Task<IEnumerable<string>> GetUniqueVersions(UserDomain domain)
        {
            var kioskDaemons = await _kioskDaemonRepository.GetAll().Where(x => x.DomainId == domain.Id).Select(x => x.Version).Distinct().ToArrayAsync();
            return kioskDaemons;
        }

        /// <summary>
        /// Keyset paging over kiosks of all domains by Id: offset is the last id of the previous
        /// page, and only greater ids are returned. An empty offset becomes 24 zeros, which sorts
        /// before any 24-character hex id, so the first page starts at the beginning. With
        /// batchSize 15, a page of 15 means another call is needed, and that call may return none.
        /// </summary>
        public async Task<(KioskDaemon[], bool)> GetAllByPage(string offset, int batchSize = 15)
        {
            if (string.IsNullOrEmpty(offset))
                offset = new string('0', 24);

            var kioskDaemons = await _kioskDaemonRepository.GetAll()
                                                           .OrderBy(k => k.Id)
                                                           .Where(x => x.Id.CompareTo(offset) > 0)
                                                           .Take(batchSize)
                                                           .ToArrayAsync();
            var isNextPageExists = kioskDaemons.Length == batchSize;
            return (kioskDaemons, isNextPageExists);
        }

        /// <summary>
        /// Malformed ids also end in not found, because GetById returns null for them.
        /// </summary>
        public async Task<KioskDaemon> EnsureById(string domainId, string id)
        {
            var kioskDaemon = await GetById(domainId, id);
            if (kioskDaemon == null)
                throw new KioskDaemonNotFoundException(id);

            return kioskDaemon;
        }

        /// <summary>
        /// Он переопреден lowercas'ом, только чтоб не проходить все киоски, и каждому кидать его же в нижений регистр
        /// </summary>
        /// <param name="key">Ключ киоска по которому его запрашиваем</param>
        /// <returns>Киоск</returns>
        public async Task<KioskDaemon> GetByKey(string key)
        {
            key = key.ToLower();

            // Searches every domain, so callers such as Heartbeat and Sync compare DomainId
            // themselves.
            return await _kioskDaemonRepository.GetAll().FirstOrDefaultAsync(x => x.Key == key);
        }

        /// <summary>
        /// Domain-scoped variant used by Create and EnsureByKey, with the same lowercasing of the
        /// key.
        /// </summary>
        private async Task<KioskDaemon> GetByKey(string domainId, string key)
        {
            key = key.ToLower();

            return await _kioskDaemonRepository.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId && x.Key == key);
        }

        /// <summary>
        /// First looks for the token within the domain. If there is no match, the value is tried as
        /// a kiosk key across all domains and accepted only while that kiosk has no token yet; a
        /// kiosk that already has a token must present the token itself.
        /// </summary>
        public async Task<KioskDaemon> GetByToken(string domainId, string token)
        {
            var kioskDaemon = await _kioskDaemonRepository.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId && x.Token == token);
            if (kioskDaemon == null)
            {
                kioskDaemon = await GetByKey(token);
                if (!string.IsNullOrEmpty(kioskDaemon?.Token))
                    kioskDaemon = null;
            }
            return kioskDaemon;
        }

        /// <summary>
        /// Ids that are not valid ObjectIds return null without running a query.
        /// </summary>
        public async Task<KioskDaemon> GetById(string domainId, string id)
        {
            if (!ObjectId.TryParse(id, out _))
                return null;

            return await _kioskDaemonRepository.GetAll()
                                               .FirstOrDefaultAsync(x => x.DomainId == domainId && x.Id == id);
        }

        /// <summary>
        /// Result is keyed by kiosk id; requested ids with no kiosk in the domain are simply
        /// absent.
        /// </summary>
        public async Task<Dictionary<string, KioskDaemon>> GetByIds(string domainId, string[] kioskIds)
        {
            var kiosks = await _kioskDaemonRepository.GetAll()
                                                     .Where(x => x.DomainId == domainId && kioskIds.Contains(x.Id))
                                                     .ToListAsync();
            return kiosks.ToDictionary(k => k.Id, k => k);
        }

        public async Task<KioskDaemon> EnsureByKey(string domainId, string key)
        {
            var kioskDaemon = await GetByKey(domainId, key);
            if (kioskDaemon == null)
                throw new KioskDaemonNotFoundException(key);

            return kioskDaemon;
        }

        /// <summary>
        /// Result is keyed by UserId; ToDictionary throws if two kiosks in the result share a
        /// UserId.
        /// </summary>
        public async Task<Dictionary<string, KioskDaemon>> GetByUsersIds(string domainId, string[] usersIds)
        {
            var kiosks = await _kioskDaemonRepository.GetAll()
                                                     .Where(x => x.DomainId == domainId && usersIds.Contains(x.UserId))
                                                     .ToListAsync();
            return kiosks.ToDictionary(k => k.UserId, k => k);
        }

        /// <summary>
        /// Availability is checked before tariff enablement, so the admin message is used when both
        /// are off. The count check compares current unblocked kiosks plus newEnabledCount with
        /// MaxKioskCount, and reaching the limit exactly is allowed.
        /// </summary>
        public async Task CheckTariffKioskCount(UserDomain domain, int newEnabledCount = 0)
        {
            var kioskFeatures = domain.Features.Kiosk;
            if (!kioskFeatures.Available)
                throw new KioskTariffException("Создание киосков запрещено админом");
            if (!kioskFeatures.Enabled)
                throw new KioskTariffException("Создание киосков запрещено тарифом");
            if (await CountUnblockedKiosks(domain) + newEnabledCount > kioskFeatures.MaxKioskCount)
                throw new KioskTariffException("Превышено количество допустимых киосков");
        }

        /// <summary>
        /// Counts active kiosks that are currently in a conference, meaning their conference status
        /// has a non-empty room name.
        /// </summary>
        public async Task<int> GetActiveKioskCount(string domainId)
        {
            return await _kioskDaemonRepository.GetAll()
                                               .CountAsync(x => x.DomainId == domainId
                                                                && x.Status == KioskDaemonStatus.Active
                                                                && x.ConferenceStatus != null
                                                                && !string.IsNullOrEmpty(x.ConferenceStatus.RoomName));
        }

        /// <summary>
        /// The query task is returned without awaiting it.
        /// </summary>
        public Task<List<KioskDaemon>> FindWithWallpaper(UserDomain domain, string wallpaperKey)
        {
            var kiosks = _kioskDaemonRepository.GetAll()
                                               .Where(x => x.DomainId == domain.Id && x.Configuration.WallpaperKeys.Any(y => y == wallpaperKey))
                                               .ToListAsync();
            return kiosks;
        }

        /// <summary>
        /// A kiosk counts as having no wallpapers when its Configuration is null, its WallpaperKeys
        /// is null, or the array is empty.
        /// </summary>
        public async Task<List<KioskDaemon>> FindWithoutSpecifiedWallpapers(UserDomain domain)
        {
            var kiosks = await _kioskDaemonRepository.GetAll()
                                                     .Where(x => x.DomainId == domain.Id
                                                                 && (x.Configuration == null
                                                                     || x.Configuration.WallpaperKeys == null
                                                                     || x.Configuration.WallpaperKeys.Length == 0))
                                                     .ToListAsync();
            return kiosks;
        }

        /// <summary>
        /// Pulls every occurrence of the key from WallpaperKeys on the given kiosks. A failed bulk
        /// update is only logged as a warning.
        /// </summary>
        public async Task DeleteWallpaper(string[] kioskIds, string wallpaperKey)
        {
            await BulkUpdateKiosksField(kioskIds,
                                        Builders<KioskDaemon>.Update.Pull(k => k.Configuration.WallpaperKeys, wallpaperKey));
        }

        /// <summary>
        /// The null checks on Configuration and ScreensaverKeys keep kiosks without screensaver
        /// settings out of the result.
        /// </summary>
        public async Task<List<KioskDaemon>> FindKiosksWithScreensaver(UserDomain domain, string screensaverKey)
        {
            var kiosks = await _kioskDaemonRepository.GetAll()
                                                     .Where(kiosk => kiosk.DomainId == domain.Id
                                                                     && kiosk.Configuration != null
                                                                     && kiosk.Configuration.ScreensaverKeys != null
                                                                     && kiosk.Configuration.ScreensaverKeys.Any(key => key == screensaverKey))
                                                     .ToListAsync();
            return kiosks;
        }

        /// <summary>
        /// Pulls every occurrence of the key from ScreensaverKeys on the given kiosks, with the
        /// same warning-only failure handling as DeleteWallpaper.
        /// </summary>
        public async Task DeleteScreensaver(string[] kioskIds, string screensaverKey)
        {
            await BulkUpdateKiosksField(kioskIds,
                                        Builders<KioskDaemon>.Update.Pull(k => k.Configuration.ScreensaverKeys, screensaverKey));
        }

        /// <summary>
        /// GetInternalGroupKey can yield null, and then GroupKey is set to null on the kiosks,
        /// taking them out of any group. A non-null key must name an existing group of the domain,
        /// or KioskGroupNotFoundException is thrown before any write. Only a bulk write exception
        /// yields false.
        /// </summary>
        public async Task<bool> TryKiosksMoveToGroup(UserDomain domain, HashSet<string> kioskIds, string groupKey)
        {
            var internalGroupKey = KioskGroupService.GetInternalGroupKey(groupKey);
            KioskGroup? group = null;

            if (internalGroupKey is not null)
            {
                var groups = await _kioskGroupService.Find(domain.Id);
                group = groups.FirstOrDefault(x => x.GroupKey == internalGroupKey);
                if (group is null)
                    throw new KioskGroupNotFoundException(internalGroupKey);
            }

            var filter = Builders<KioskDaemon>.Filter
                                              .Where(x => x.DomainId == domain.Id && kioskIds.Contains(x.Id));
            var updateDefinitions = new[]
                                    {
                                        Builders<KioskDaemon>.Update
                                                             .Set(x => x.GroupKey, internalGroupKey!)
                                    };
            try
            {
                await _kioskDaemonRepository.TryUpdateMany(filter, Builders<KioskDaemon>.Update.Combine(updateDefinitions));
            }
            catch (MongoBulkWriteException e)
            {
                _log.LogError(e, "Не удалось переместить киоски в группу '{groupTitle}' ({internalGroupKey})", group?.Title, internalGroupKey);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Regenerates the token on the object, then writes it with GetToken as the value source.
        /// </summary>
        public async Task UpdateToken(KioskDaemon kiosk)
        {
            kiosk.UpdateToken();
            await UpdateKioskField(kiosk.Id,
                                   k => k.Token,
                                   kiosk.GetToken);
        }

        /// <summary>
        /// Resolves a temporary code to its kiosk. The code must be the newest one issued for that
        /// kiosk; an older code throws expired even though it still exists. For codes A and then B
        /// issued to one kiosk, B resolves and A fails.
        /// </summary>
        public async Task<KioskDaemon> EnsureByCode(string domainId, string kioskCode)
        {
            var tempKey = await _kioskTempKeyRepository.GetAll()
                                                       .FirstOrDefaultAsync(t => t.DomainId == domainId && t.Key == kioskCode)
                          ?? throw new KioskTempKeyNotFoundException(kioskCode);

            bool hasNewerTempKey = await _kioskTempKeyRepository.GetAll()
                                                                .AnyAsync(t => t.KioskId == tempKey.KioskId && t.CreatedAt > tempKey.CreatedAt);

            if (hasNewerTempKey)
                throw new KioskTempKeyExpiredException(kioskCode);

            var dbKiosk = await GetById(domainId, tempKey.KioskId);

            if (dbKiosk == null)
                throw new KioskDaemonNotFoundException(tempKey.KioskId, $"Киоск с id {tempKey.KioskId} не найден");

            return dbKiosk;
        }

        /// <summary>
        /// Counts how many occurrences of a recurring meeting a kiosk has skipped. It returns true
        /// once the count reaches the limit, and the counter record is then deleted so counting
        /// restarts. Returns false below the limit, for an occurrence already counted, or when the
        /// feature is off for the kiosk.
        /// </summary>
        public async Task<bool> SaveKioskRecurrenceEventCancellation(string domainId, string kioskToken, string eventId, string recurrenceEventId)
        {
            var kiosk = await EnsureByTokenInDomain(domainId, kioskToken);
            LogTopLevelContextScope.Context.Set("kioskId", kiosk.Id);

            if (kiosk.Configuration.CheckIn is {IsEnabled: true, RecurrenceEventRemoveEnabled: true})
            {
                // The limit defaults to 3 when the kiosk's setting has no value.
                var recurrenceEventsSkipLimit = kiosk.Configuration.CheckIn.RecurrenceEventsSkipLimit.GetValueOrDefault(3);

                LogTopLevelContextScope.Context
                                       .Set("recurrenceEventsSkipLimit", recurrenceEventsSkipLimit)
                                       .Set("eventId", eventId)
                                       .Set("recurrenceEventId", recurrenceEventId);

                // SingleOrDefault throws if more than one record exists for the same kiosk and
                // recurring meeting.
                var kioskRecurrenceEventCancellation = _kioskRecurrenceEventCancellationRepository.GetAll().SingleOrDefault(c => c.KioskId == kiosk.Id && c.RecurrenceEventId == recurrenceEventId);

                if (kioskRecurrenceEventCancellation == null)
                {
                    // A new record starts with a count of 1 and has no Id until stored. The Id
                    // checks below use this to tell new records from stored ones.
                    kioskRecurrenceEventCancellation = new KioskRecurrenceEventCancellation(domainId, kiosk.Id, eventId, recurrenceEventId, 1, DateTime.UtcNow);
                }
                else
                {
                    // The same occurrence reported again is not counted a second time, and nothing
                    // is written.
                    if (kioskRecurrenceEventCancellation.LastSkippedEventId == eventId)
                    {
                        _log.LogInformation("Пропуск этой встречи из ряда уже учитывался, текущее кол-во пропусков {skipCount}", kioskRecurrenceEventCancellation.SkipCount);
                        return false;
                    }

                    kioskRecurrenceEventCancellation.AddSkip(eventId);
                }

                var skipCount = kioskRecurrenceEventCancellation.SkipCount;
                LogTopLevelContextScope.Context.Set("skipCount", skipCount);
                // Reaching the limit exactly is enough. With a limit of 1, the first skip returns
                // true at once and a new record is never stored.
                if (skipCount >= recurrenceEventsSkipLimit)
                {
                    _log.LogInformation("Кол-во пропущенных встреч из ряда на киоске превысило лимит");
                    if (!string.IsNullOrWhiteSpace(kioskRecurrenceEventCancellation.Id))
                        await _kioskRecurrenceEventCancellationRepository.DeleteAsync(kioskRecurrenceEventCancellation);
                    return true;
                }

                // Stored records are updated in place; new ones are added with TryAdd.
                if (!string.IsNullOrWhiteSpace(kioskRecurrenceEventCancellation.Id))
                    await _kioskRecurrenceEventCancellationRepository.UpdateAsync(kioskRecurrenceEventCancellation);
                else
                    await _kioskRecurrenceEventCancellationRepository.TryAdd(kioskRecurrenceEventCancellation);
                _log.LogInformation("Обновлено кол-во пропущенных встреч из ряда на киоске");
            }
            else
                _log.LogWarning("Не включена настройка удаления повторяющихся встреч на киоске");

            return false;
        }

        /// <summary>
        /// Deletes the counter for one recurring meeting on the kiosk resolved from the token
        /// within the domain.
        /// </summary>
        public async Task DeleteKioskRecurrenceEventCancellation(string domainId, string kioskToken, string recurrenceEventId)
        {
            var kiosk = await EnsureByTokenInDomain(domainId, kioskToken);
            await DeleteKioskRecurrenceEventCancellation(kiosk.Id, recurrenceEventId);
        }

        public async Task<KioskDaemon> EnsureByToken(string domainId, string token)
        {
            return await GetByToken(domainId, token) ?? throw new KioskDaemonNotFoundException(token, $"Киоск с токеном {token} не найден");
        }

        /// <summary>
        /// The token lookup can fall back to a lookup by key across all spaces. The domain check
        /// makes such a result count as not found.
        /// </summary>
        private async Task<KioskDaemon> EnsureByTokenInDomain(string domainId, string token)
        {
            var kioskDaemon = await EnsureByToken(domainId, token);
            if (kioskDaemon.DomainId != domainId)
                throw new KioskDaemonNotFoundException(token, $"Киоск с токеном {token} не принадлежит пространству");
            return kioskDaemon;
        }

        /// <summary>
        /// A kiosk that is now Blocked gets its gadgets blocked, and one leaving Blocked gets them
        /// unblocked. Other transitions leave gadgets alone.
        /// </summary>
        private async Task NotifyStatusUpdate(KioskDaemon kioskDaemon, KioskDaemonStatus oldStatus)
        {
            if (kioskDaemon.Status == KioskDaemonStatus.Blocked)
                await _kioskGadgetService.BlockGadgetsByKiosk(kioskDaemon.DomainId, kioskDaemon.Id);

            if (oldStatus == KioskDaemonStatus.Blocked && kioskDaemon.Status != KioskDaemonStatus.Blocked)
                await _kioskGadgetService.UnblockGadgetsByKiosk(kioskDaemon.DomainId, kioskDaemon.Id);
        }

        /// <summary>
        /// Status and Version filters add their own conditions through ApplyTo. ComplexSearch is a
        /// case-insensitive substring match on Title, Description or MachineName, and null fields
        /// never match.
        /// </summary>
        private IQueryable<KioskDaemon> SearchInternal(UserDomain domain, SearchKioskRequest searchKioskRequest)
        {
            var kiosks = _kioskDaemonRepository.GetAll().Where(x => x.DomainId == domain.Id);

            if (searchKioskRequest.Status is not null)
                kiosks = searchKioskRequest.Status.ApplyTo(kiosks, x => x.Status);

            if (searchKioskRequest.Version is not null)
                kiosks = searchKioskRequest.Version.ApplyTo(kiosks, x => x.Version);

            if (searchKioskRequest.ComplexSearch is not null)
            {
                kiosks = kiosks.Where(x => (x.Title != null && x.Title.ToLowerInvariant().Contains(searchKioskRequest.ComplexSearch.ToLowerInvariant()))
                                           || (x.Description != null && x.Description.ToLowerInvariant().Contains(searchKioskRequest.ComplexSearch.ToLowerInvariant()))
                                           || (x.MachineName != null && x.MachineName.ToLowerInvariant().Contains(searchKioskRequest.ComplexSearch.ToLowerInvariant()))
                                   );
            }

            return kiosks;
        }

        /// <summary>
        /// The mailbox must not belong to any user of the domain; a null selfUserId excludes
        /// nobody. The login is "kiosk:" plus a random 10-character id, and the user is typed
        /// Kiosk, which EnsureKioskUserById later requires.
        /// </summary>
        private async Task<User> CreateKioskUser(UserDomain domain, string title, string calendarMailbox)
        {
            await CheckCalendarUnique(domain, calendarMailbox, null);

            var login = "kiosk:" + IdGenerator.Generate(10);
            var kioskUser = User.Create(domain, login, string.Empty, title, string.Empty,
                                        string.Empty, string.Empty, calendarMailbox, string.Empty,
                                        string.Empty, null, null, UserType.Kiosk);

            await _usersService.CreateUser(kioskUser);
            return kioskUser;
        }

        private async Task UpdateKioskUser(UserDomain domain, string userId, string title, string calendarMailbox)
        {
            var user = await EnsureKioskUserById(userId);

            // The uniqueness check runs only when the lowercased new mailbox differs from the
            // stored email. Passing userId lets the kiosk's own user match without an error.
            if (user.Email != calendarMailbox?.ToLowerInvariant())
                await CheckCalendarUnique(domain, calendarMailbox, userId);

            user.Modify(null, title, null, null, null, null, null, null);
            user.UpdateEmail(calendarMailbox);

            await _usersService.UpdateUser(user);
        }

        private async Task CheckCalendarUnique(UserDomain domain, string calendarMailbox, string selfUserId)
        {
            // A blank mailbox skips the check, so any number of kiosks may have none.
            if (string.IsNullOrWhiteSpace(calendarMailbox))
                return;
            var usersInDomain = await _usersService.GetByEmails(domain, [calendarMailbox]);
            if (usersInDomain.ToArray().Any(u => u.Id != selfUserId))
                throw new KioskUserAlreadyExistsException(calendarMailbox);
        }

        private async Task<User> EnsureKioskUserById(string userId)
        {
            var user = await _usersService.GetById(userId);
            // A null user and a non-kiosk user both count as not found, so a UserId pointing at a
            // regular user is never modified.
            if (user is not {Type: UserType.Kiosk})
                throw new KioskUserNotFoundException(userId);

            return user;
        }

        /// <summary>
        /// A missing user is ignored. Role removal runs after the user is saved as deleted, and any
        /// failure there is only logged, so deleting a kiosk does not fail on it.
        /// </summary>
        private async Task DeleteKioskUser(UserDomain domain, string userId)
        {
            var user = await _usersService.GetById(userId);
            if (user == null)
                return;

            user.UpdateEmail(null);
            user.Delete();
            await _usersService.UpdateUser(user);

            try
            {
                await _userRolesService.DeleteUserFromRoles(domain, user.Id, TelnoVik.Talk.AuditLog.AuditLogInfo.Create(_log));
            }
            catch (Exception exc)
            {
                _log.LogWarning(exc, "Не удалось удалить роли пользователя {userId}", user.Id);
            }
        }

        /// <summary>
        /// Only Blocked kiosks are left out, so NotActivated and Active kiosks both count against
        /// the tariff.
        /// </summary>
        private async Task<int> CountUnblockedKiosks(UserDomain domain)
        {
            return await _kioskDaemonRepository.GetAll().Where(x => x.DomainId == domain.Id)
                                               .CountAsync(x => x.Status != KioskDaemonStatus.Blocked);
        }

        /// <summary>
        /// Callback of the batching processor. One bulk write sets LastActivityDate for all queued
        /// ids, using the time of this call rather than the time of each heartbeat, and duplicate
        /// ids collapse in the hash set.
        /// </summary>
        private Task KioskBatchUpdateProcess(ICollection<KioskDaemon> entitiesToProcess)
        {
            var kiosksToUpdate = entitiesToProcess.Select(x => x.Id).ToHashSet();
            var updateDefinition = Builders<KioskDaemon>.Update.Set(x => x.LastActivityDate, DateTime.UtcNow);
            return BulkUpdateKiosksField(kiosksToUpdate, updateDefinition);
        }

        private async Task UpdateKioskField<TField>(string kioskId,
                                                    Expression<Func<KioskDaemon, TField>> field,
                                                    Func<TField> valueFactory,
                                                    CancellationToken cancellationToken = default)
        {
            // The repository gets the value factory; a false result is turned into
            // KioskUpdateException.
            var isUpdated = await _kioskDaemonRepository.TryUpdateOne(kioskId, field, valueFactory, cancellationToken);
            if (!isUpdated)
                throw new KioskUpdateException(kioskId);
        }

        private async Task UpdateKioskFields(string kioskId,
                                             UpdateDefinition<KioskDaemon> updateDefinition,
                                             CancellationToken cancellationToken = default)
        {
            var isUpdated = await _kioskDaemonRepository.TryUpdateOne(kioskId, updateDefinition, cancellationToken);
            if (!isUpdated)
                throw new KioskUpdateException(kioskId);
        }

        /// <summary>
        /// Status is included so that the Blocked status set in Sync's tariff failure path is
        /// stored together with the device data.
        /// </summary>
        private static UpdateDefinition<KioskDaemon> GetKioskUpdateDefinitionForSync(KioskDaemon dbKioskDaemon)
        {
            return Builders<KioskDaemon>.Update
                                        .Set(k => k.MachineName, dbKioskDaemon.MachineName)
                                        .Set(k => k.Version, dbKioskDaemon.Version)
                                        .Set(k => k.FrontVersion, dbKioskDaemon.FrontVersion)
                                        .Set(k => k.CameraDevices, dbKioskDaemon.CameraDevices)
                                        .Set(k => k.MicrophoneDevices, dbKioskDaemon.MicrophoneDevices)
                                        .Set(k => k.SpeakerDevices, dbKioskDaemon.SpeakerDevices)
                                        .Set(k => k.ScreenDevices, dbKioskDaemon.ScreenDevices)
                                        .Set(k => k.LastActivityDate, dbKioskDaemon.LastActivityDate)
                                        .Set(k => k.Status, dbKioskDaemon.Status)
                ;
        }

        /// <summary>
        /// Unlike the single-document helpers, a false result is only logged as a warning, not
        /// thrown.
        /// </summary>
        private async Task BulkUpdateKiosksField(IReadOnlyCollection<string> kioskIds,
                                                 UpdateDefinition<KioskDaemon> updateDefinition,
                                                 CancellationToken cancellationToken = default)
        {
            var isUpdated = await _kioskDaemonRepository.TryUpdateMany(k => kioskIds.Contains(k.Id), updateDefinition, cancellationToken);
            if (!isUpdated)
                _log.LogWarning("Ошибка при обновлении списка киосков {kioskIds}", kioskIds);
        }

        private async Task DeleteKioskRecurrenceEventCancellation(string kioskId, string recurrenceEventId)
        {
            await _kioskRecurrenceEventCancellationRepository.DeleteAllAsync(c => c.KioskId == kioskId && c.RecurrenceEventId == recurrenceEventId);
            _log.LogInformation("Удалена запись о кол-во пропусков встреч из ряда {recurrenceEventId} на киоске {kioskId}", recurrenceEventId, kioskId);
        }

        /// <summary>
        /// params accepts one id, as from Update, or the processed ids from a mass update. An empty
        /// array matches and deletes nothing.
        /// </summary>
        private async Task DeleteKioskRecurrenceEventsCancellations(string domainId, params string[] kioskIds)
        {
            await _kioskRecurrenceEventCancellationRepository.DeleteAllAsync(c => c.DomainId == domainId && kioskIds.Contains(c.KioskId));
            _log.LogInformation("Удалены записи о кол-во пропусков встреч из ряда на {kiosksCount} киосках", kioskIds.Length);
        }

        /// <summary>
        /// Releases the heartbeat batching processor owned by this service.
        /// </summary>
        public void Dispose()
        {
            _kioskDaemonBatching?.Dispose();
        }

        private const int DefaultPageSize = 30;

        /// <summary>
        /// Most queries on this repository also filter by DomainId. The key lookup without a
        /// domain, GetAllByPage and the id-based update helpers do not.
        /// </summary>
        private readonly IKioskRepository _kioskDaemonRepository;
        private readonly IKioskGadgetService _kioskGadgetService;
        private readonly IUsersService _usersService;
        private readonly ILogger<KioskDaemonService> _log;
        private readonly IUserRolesService _userRolesService;
        private readonly DbEntitiesBatchingProcessor<KioskDaemon> _kioskDaemonBatching;
        private readonly IKioskGroupService _kioskGroupService;
        /// <summary>
        /// Temporary codes, read only by EnsureByCode.
        /// </summary>
        private readonly IRepository<KioskTempKey> _kioskTempKeyRepository;
        /// <summary>
        /// Skip counters for recurring meetings, one record per kiosk and recurring meeting,
        /// deleted when the limit is reached or the feature is turned off.
        /// </summary>
        private readonly IKioskRecurrenceEventCancellationRepository _kioskRecurrenceEventCancellationRepository;
    }
}
