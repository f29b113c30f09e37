/*
 * Manages kiosk gadget records held in MongoDB behind a repository: keyset-paged listing, lookup
 * by id, key or token, creation with generated titles, partial field updates, deletion, sync,
 * heartbeat and status changes with metrics. Most lookups filter by the caller's domain id.
 * Single-gadget writes go through TryUpdateOne and throw KioskGadgetUpdateException when it
 * reports failure. Multi-gadget writes go through TryUpdateMany and only log a warning. Heartbeats
 * are not written directly: they are handed to a batching processor built in the constructor,
 * whose callback sets LastSyncTime for the collected ids in one bulk update, and Dispose disposes
 * that processor.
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
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Kiosk.Gadget.Domain;
using TelnoVik.Talk.Kiosk.Gadget.Exceptions;
using TelnoVik.Talk.Metrics;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using Vostok.Commons.Time;

namespace TelnoVik.Talk.Kiosk.Gadget
{
    /// <summary>
    /// Implements IKioskGadgetService and IDisposable; the disposable part exists because the
    /// service owns the batching processor.
    /// </summary>
    internal class KioskGadgetService : IKioskGadgetService, IDisposable
    {
        public KioskGadgetService(IKioskGadgetRepository kioskGadgetRepository,
                                  IMetricsService metrics,
                                  IUserDomainsService userDomainsService,
                                  ILogger<KioskGadgetService> logger)
        {
            _kioskGadgetRepository = kioskGadgetRepository;
            _metrics = metrics;
            _userDomainsService = userDomainsService;
            // The batching processor is wired to KioskGadgetBatchUpdateProcess as its callback,
            // with a 30-second argument and the shared logger.
            _kioskGadgetBatching = new DbEntitiesBatchingProcessor<KioskGadget>(KioskGadgetBatchUpdateProcess,
                                                                                30.Seconds(),
                                                                                true,
                                                                                logger: logger);
            _logger = logger;
        }

        /// <summary>
        /// Keyset pagination: offset is the last id seen, ids are ordered ascending and only ids
        /// greater than offset are taken. isNeedNextPage is just "the page came back full", so with
        /// 15 of 15 remaining it is true and the next call returns an empty array with false.
        /// </summary>
        public async Task<(KioskGadget[] gadgets, bool isNeedNextPage)> GetAllByPage(string offset,
                                                                                     int batchSize = 15)
        {
            // A missing offset becomes 24 '0' characters, the hex length of an ObjectId, which
            // sorts before every real id so the first page starts at the beginning.
            if (string.IsNullOrEmpty(offset))
                offset = new string('0', 24);
            var kioskGadgets = await _kioskGadgetRepository.GetAll()
                                                           .OrderBy(k => k.Id)
                                                           .Where(x => x.Id.CompareTo(offset) > 0)
                                                           .Take(batchSize)
                                                           .ToArrayAsync();
            
            return (kioskGadgets, kioskGadgets.Length == batchSize);
        }

        /// <summary>
        /// Returns every gadget of the kiosk within the domain, or an empty array.
        /// </summary>
        public async Task<KioskGadget[]> GetForKiosk(UserDomain domain, string kioskId)
            => await _kioskGadgetRepository.GetAll()
                                           .Where(x => x.DomainId == domain.Id && x.KioskId == kioskId)
                                           .ToArrayAsync();

        /// <summary>
        /// Throws KioskGadgetNotFoundException both for a malformed id and for a well-formed id
        /// with no match in the domain.
        /// </summary>
        public async Task<KioskGadget> EnsureById(UserDomain domain, string id)
        {
            var kioskGadget = await GetById(domain, id);
            if (kioskGadget is null)
                throw new KioskGadgetNotFoundException(id);

            return kioskGadget;
        }

        /// <summary>
        /// The argument is lowercased before comparison, so only stored keys in lower case can
        /// match; this lookup is not limited to a domain.
        /// </summary>
        public async Task<KioskGadget> GetByKey(string key)
            => await _kioskGadgetRepository.GetAll()
                                           .FirstOrDefaultAsync(x => x.Key == key.ToLower());

        /// <summary>
        /// Returns null when no gadget in the domain has the token; EnsureByToken turns that into
        /// an exception.
        /// </summary>
        public async Task<KioskGadget> GetByToken(string domainId, string token)
            => await _kioskGadgetRepository.GetAll()
                                           .FirstOrDefaultAsync(x => x.DomainId == domainId && x.Token == token);

        public async Task<KioskGadget> Create(UserDomain domain, KioskGadgetCreateParameters createParameters)
        {
            var kioskGadgetType = createParameters.Type;
            // An Invalid type is rejected before any database read; the exception carries the
            // kiosk id.
            if (kioskGadgetType == KioskGadgetType.Invalid)
                throw new KioskGadgetUnknownTypeException(createParameters.KioskId);

            // Loads the existing gadgets of the same domain, kiosk and type only to pick an unused
            // title.
            var gadgets = await _kioskGadgetRepository.GetAll()
                                                      .Where(x => x.DomainId == domain.Id &&
                                                                  x.KioskId == createParameters.KioskId &&
                                                                  x.Type == kioskGadgetType)
                                                      .ToArrayAsync();

            string title;
            // The first gadget of a type gets an empty title; later ones get "#n", starting at
            // count + 1 and stepping up until unused. Example: titles "" and "#3" give Length 2,
            // so i = 3 yields "#3", which is taken, then "#4", which is returned.
            if (gadgets.Length == 0)
                title = "";
            else
            {
                var i = gadgets.Length;
                do
                {
                    ++i;
                    title = "#" + i;
                } while (gadgets.Any(x => x.Title == title));
            }

            // The generated 8-character value is lowercased, in line with the lowercasing done in
            // GetByKey.
            var newKioskGadget = KioskGadget.Create(domain,
                                                    createParameters.KioskId,
                                                    IdGenerator.Generate(8).ToLower(),
                                                    kioskGadgetType,
                                                    title,
                                                    createParameters.WallpaperKeys);

            // The new gadget is persisted before it is returned to the caller.
            await _kioskGadgetRepository.AddAsync(newKioskGadget);

            return newKioskGadget;
        }

        public async Task<KioskGadget> Update(UserDomain domain, string id, KioskGadgetUpdateParameters updateParameters)
        {
            // Type is validated before the gadget is loaded, so an Invalid type fails without a
            // database read.
            if (updateParameters.Type == KioskGadgetType.Invalid)
                throw new KioskGadgetUnknownTypeException(id);

            var kioskGadget = await EnsureById(domain, id);
            // The domain object applies the changes first; the write below then stores the values
            // as the object holds them afterwards.
            kioskGadget.Update(updateParameters.Type, updateParameters.Title, updateParameters.WallpaperKeys);

            // Only these three fields are set, so other fields of the stored document are left as
            // they are.
            var updateDefinition = Builders<KioskGadget>.Update
                                                        .Set(k => k.Type, kioskGadget.Type)
                                                        .Set(k => k.Title, kioskGadget.Title)
                                                        .Set(k => k.WallpaperKeys, kioskGadget.WallpaperKeys);
            await UpdateKioskGadgetFields(kioskGadget.Id, updateDefinition);

            return kioskGadget;
        }

        public async Task Delete(UserDomain domain, string id)
        {
            // Unlike EnsureById, a malformed or unknown id is ignored, so repeated deletes do
            // nothing.
            var gadget = await GetById(domain, id);
            if (gadget is not null)
                await _kioskGadgetRepository.DeleteAsync(gadget);
        }

        /// <summary>
        /// Filters on kiosk id alone, across every domain.
        /// </summary>
        public async Task DeleteForKiosk(string kioskId)
            => await _kioskGadgetRepository.DeleteAllAsync(g => g.KioskId == kioskId);

        public async Task<KioskGadget> Sync(UserDomain domain,
                                            string token,
                                            KioskGadgetSyncParameters parameters)
        {
            // The gadget is found by domain and token, not by id; an unknown token throws
            // KioskGadgetNotFoundException.
            var gadget = await EnsureByToken(domain.Id, token);
            gadget.ModifyForSync(parameters.MachineName,
                                 parameters.Version,
                                 parameters.FrontVersion);

            // Writes the four sync fields with the values ModifyForSync left on the object,
            // including LastSyncTime.
            var updateDefinition = Builders<KioskGadget>.Update
                                                        .Set(k => k.MachineName, gadget.MachineName)
                                                        .Set(k => k.Version, gadget.Version)
                                                        .Set(k => k.FrontVersion, gadget.FrontVersion)
                                                        .Set(k => k.LastSyncTime, gadget.LastSyncTime);
            await UpdateKioskGadgetFields(gadget.Id, updateDefinition);

            // The log context is set only after the write succeeded, so the message carries the
            // gadget and kiosk ids.
            LogTopLevelContextScope.Context.Set("gadgetId", gadget.Id)
                                   .Set("kioskId", gadget.KioskId);
            _logger.LogInformation("Гаджет успешно синхронизирован");

            return gadget;
        }

        public async Task<KioskGadget> Heartbeat(UserDomain domain, string token)
        {
            var gadget = await EnsureByToken(domain.Id, token);
            // No write happens here; the gadget is queued under its id, and the returned object
            // keeps the LastSyncTime it was loaded with.
            _kioskGadgetBatching.AddOrUpdateEntity(gadget.Id, gadget);

            LogTopLevelContextScope.Context.Set("gadgetId", gadget.Id)
                                   .Set("kioskId", gadget.KioskId);
            _logger.LogInformation("Обновлено время последней активности гаджета");

            return gadget;
        }

        public async Task ChangeStatus(KioskGadget gadget, KioskGadgetStatus status)
        {
            // An unchanged status returns early, skipping the write; unlike Unlink and the bulk
            // paths, no metric is sent here.
            if (gadget.Status == status)
                return;
            
            gadget.ModifyActivityStatus(status);

            // Writes only Status; a false result from the repository throws
            // KioskGadgetUpdateException.
            await UpdateKioskGadgetField(gadget.Id, g => g.Status, () => gadget.Status);
        }

        public async Task Unlink(UserDomain domain, string id)
        {
            var gadget = await EnsureById(domain, id);
            gadget.Unlink();
            
            // The metric is sent after Unlink changes the object in memory and before the database
            // write.
            SendActivityStatusMetric(gadget, domain);

            // Writes the token and status left by Unlink.
            var updateDefinition = Builders<KioskGadget>.Update
                                                        .Set(k => k.Token, gadget.Token)
                                                        .Set(k => k.Status, gadget.Status);

            await UpdateKioskGadgetFields(gadget.Id, updateDefinition);
        }

        public async Task BlockGadgetsByKiosk(string domainId, string kioskId)
        {
            // Only Active or Unavailable gadgets are selected, so already blocked gadgets produce
            // no metric or write.
            var kioskGadgets = await _kioskGadgetRepository.GetAll()
                                                           .Where(x => x.DomainId == domainId &&
                                                                       x.KioskId == kioskId &&
                                                                       (x.Status == KioskGadgetStatus.Active ||
                                                                        x.Status == KioskGadgetStatus.Unavailable))
                                                           .ToListAsync();

            await UpdateKioskGadgetsStatus(kioskGadgets, domainId, KioskGadgetStatus.Blocked);
        }

        public async Task UnblockGadgetsByKiosk(string domainId, string kioskId)
        {
            // Blocked gadgets are moved to Unavailable, not Active.
            var kioskGadgets = await _kioskGadgetRepository.GetAll()
                                                           .Where(x => x.DomainId == domainId &&
                                                                       x.KioskId == kioskId &&
                                                                       x.Status == KioskGadgetStatus.Blocked)
                                                           .ToListAsync();
            
            await UpdateKioskGadgetsStatus(kioskGadgets, domainId, KioskGadgetStatus.Unavailable);
        }

        public async Task<List<KioskGadget>> FindWithWallpaper(UserDomain domain, string wallpaperKey)
        {
            // Matches gadgets whose wallpaper key array contains the given key.
            return await _kioskGadgetRepository.GetAll()
                                               .Where(x => x.DomainId == domain.Id &&
                                                           x.WallpaperKeys.Any(y => y == wallpaperKey))
                                               .ToListAsync();
        }

        public async Task<List<KioskGadget>> FindWithoutSpecifiedWallpapers(UserDomain domain)
        {
            // Matches both a missing (null) key array and an empty one.
            return await _kioskGadgetRepository.GetAll()
                                               .Where(x => x.DomainId == domain.Id &&
                                                           (x.WallpaperKeys == null ||
                                                            x.WallpaperKeys.Length == 0))
                                               .ToListAsync();
        }

        public async Task DeleteWallpaper(string[] gadgetIds, string wallpaperKey)
        {
            // Pull removes every occurrence of the key from each listed gadget's array; a failed
            // update is only logged.
            var updateDefinition = Builders<KioskGadget>.Update.Pull(g => g.WallpaperKeys, wallpaperKey);

            await BulkUpdateKioskGadgetsField(gadgetIds, updateDefinition);
        }

        public async Task<KioskGadget> EnsureByToken(string domainId, string token)
            => await GetByToken(domainId, token) ?? throw new KioskGadgetNotFoundException(token);

        public void Dispose()
        {
            _kioskGadgetBatching.Dispose();
        }

        private async Task<KioskGadget> GetById(UserDomain domain, string id)
        {
            // A string that is not a valid ObjectId returns null before any query, so callers see
            // it as not found.
            if (!ObjectId.TryParse(id, out _))
                return null;

            return await _kioskGadgetRepository.GetAll()
                                               .FirstOrDefaultAsync(x => x.DomainId == domain.Id && x.Id == id);
        }

        private void SendActivityStatusMetric(KioskGadget gadget, UserDomain domain)
        {
            // Double quotes in titles become spaces and the result is trimmed, so "\"Hall\"" is
            // sent as Hall.
            var tags = new Dictionary<string, string>
                       {
                           { "status", gadget.Status.ToString() },
                           { "kioskId", gadget.KioskId },
                           { "gadgetType", gadget.Type.ToString() },
                           { "gadgetId", gadget.Id },
                           { "gadgetTitle", gadget.Title.Replace("\"", " ").Trim() },
                           { "domainId", gadget.DomainId },
                           { "domainTitle", domain.Title.Replace("\"", " ").Trim() }
                       };
            var metric = Metrics.Entities.Metric.Create("kiosk", "kioskGadgetChangeStatus", stringVariables: tags);
            _metrics.Send(metric);
        }

        private Task KioskGadgetBatchUpdateProcess(ICollection<KioskGadget> entitiesToProcess)
        {
            // The timestamp is taken when the batch is processed, not when each heartbeat arrived;
            // every queued gadget gets the same value.
            var updateDefinition = Builders<KioskGadget>.Update
                                                        .Set(x => x.LastSyncTime, DateTime.UtcNow);
            // Ids are collected into a set, so repeated entries for one gadget produce one filter
            // value.
            var kioskGadgetIds = entitiesToProcess.Select(x => x.Id).ToHashSet();

            return BulkUpdateKioskGadgetsField(kioskGadgetIds, updateDefinition);
        }

        /// <summary>
        /// Single-field variant of UpdateKioskGadgetFields, passing the field expression and value
        /// factory straight to the repository.
        /// </summary>
        private async Task UpdateKioskGadgetField<TField>(string kioskGadgetId,
                                                          Expression<Func<KioskGadget, TField>> field,
                                                          Func<TField> valueFactory,
                                                          CancellationToken cancellationToken = default)
        {
            var isUpdated = await _kioskGadgetRepository.TryUpdateOne(kioskGadgetId, field, valueFactory, cancellationToken);
            if (!isUpdated)
                throw new KioskGadgetUpdateException(kioskGadgetId);
        }

        private async Task UpdateKioskGadgetFields(string kioskGadgetId,
                                                   UpdateDefinition<KioskGadget> updateDefinition,
                                                   CancellationToken cancellationToken = default)
        {
            // Shared by Update, Sync and Unlink; a false result is turned into
            // KioskGadgetUpdateException with the gadget id.
            var isUpdated = await _kioskGadgetRepository.TryUpdateOne(kioskGadgetId, updateDefinition, cancellationToken);
            if (!isUpdated)
                throw new KioskGadgetUpdateException(kioskGadgetId);
        }

        private async Task UpdateKioskGadgetsStatus(ICollection<KioskGadget> kioskGadgets, string domainId, KioskGadgetStatus status)
        {
            // An empty selection returns before the domain lookup, so no metric and no write are
            // issued.
            if (kioskGadgets.Count == 0)
                return;

            // The domain is fetched once and used only for the domainTitle metric tag on every
            // gadget.
            var domain = await _userDomainsService.EnsureDomainById(domainId, false);
            foreach (var gadget in kioskGadgets)
            {
                // Objects are changed in memory and a metric sent per gadget before the single
                // bulk write, so metrics are emitted even if that write fails.
                gadget.ModifyActivityStatus(status);

                SendActivityStatusMetric(gadget, domain);
            }

            var kioskGadgetIds = kioskGadgets.Select(x => x.Id).ToHashSet();
            // One $set with the same status is applied to every selected id.
            var updateDefinition = Builders<KioskGadget>.Update.Set(x => x.Status, status);
            
            await BulkUpdateKioskGadgetsField(kioskGadgetIds, updateDefinition);
        }
        
        private async Task BulkUpdateKioskGadgetsField(IReadOnlyCollection<string> kioskGadgetIds,
                                                       UpdateDefinition<KioskGadget> updateDefinition,
                                                       CancellationToken cancellationToken = default)
        {
            // A false result is logged with the id list and not thrown, so callers continue as if
            // the update succeeded.
            var isUpdated = await _kioskGadgetRepository.TryUpdateMany(g => kioskGadgetIds.Contains(g.Id),
                                                                       updateDefinition,
                                                                       cancellationToken);
            if (!isUpdated)
                _logger.LogWarning("Ошибка при обновлении списка гаджетов киосков {kioskGadgetIds}", kioskGadgetIds);
        }

        private readonly IKioskGadgetRepository _kioskGadgetRepository;
        private readonly IUserDomainsService _userDomainsService;
        private readonly IMetricsService _metrics;
        /// <summary>
        /// Owned by this service and released in Dispose; it holds heartbeats until
        /// KioskGadgetBatchUpdateProcess writes them.
        /// </summary>
        private readonly DbEntitiesBatchingProcessor<KioskGadget> _kioskGadgetBatching;
        private readonly ILogger<KioskGadgetService> _logger;
    }
}
