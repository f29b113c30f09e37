/*
 * Reads and writes each domain's default room template through a distributed cache keyed by domain
 * id. Reads go through GetOrCreate, which falls back to the stored template, or to a built-in one
 * when none is stored. Callers usually get a deep copy with the domain's disabled features
 * switched off. Writes insert or partially update the stored document and then overwrite the cache
 * entry, so the next read sees the new template without waiting for expiry. Entries live 15
 * minutes, or zero when running under the Playwright test runner.
 */
using Backyard.Data.Extensions;
using Backyard.Extentions;

using MongoDB.Driver;

using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain.Masking;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Services;

public class RoomTemplateService : IRoomTemplateService
{
    private readonly ITalkDistributedCache _cache;
    private readonly IExtendedRepository<RoomTemplate> _roomTemplateRepository;

    public RoomTemplateService(IExtendedRepository<RoomTemplate> roomTemplateRepository, ITalkDistributedCache cache)
    {
        _roomTemplateRepository = roomTemplateRepository;
        _cache = cache;
    }

    public async Task<RoomTemplate> GetDefaultRoomTemplate(UserDomain domain, bool shouldApplyDomainFeatures = true)
    {
        var cachedTemplate = await _cache.GetOrCreate(
            GetDefaultRoomTemplateCacheKey(domain.Id),
            async _ =>
            {
                // When no template is stored, a built-in one with no input policies and chat
                // channels on is returned and cached, but it is not saved to the repository.
                var roomTemplate = await FindRoomTemplate(domain.Id);
                return roomTemplate

                       ?? new RoomTemplate
                       {
                           DomainId = domain.Id,
                           AudioPolicy = InputPolicy.None,
                           VideoPolicy = InputPolicy.None,
                           ScreenSharePolicy = InputPolicy.None,
                           ChatChannelsEnabled = true
                       };
            },
            CacheTtl);

        // Domain features are applied to a copy after caching, so the cached copy stays as stored
        // and only switched-off features are forced off here.
        if (!shouldApplyDomainFeatures)
            return cachedTemplate;

        var template = cachedTemplate.DeepClone();
        ApplyDomainFeatures(domain, template);
        return template;
    }

    private static string GetDefaultRoomTemplateCacheKey(string domainId)
        => "default_room_template_" + domainId;

    /// <summary>
    /// Only switches features off or resets masking to its default. A missing Sip section counts as
    /// incoming calls disabled, so SIP is switched off.
    /// </summary>
    private static void ApplyDomainFeatures(UserDomain domain, RoomTemplate cachedTemplate)
    {
        if (domain.Features.Sip?.EnableIncomingCalls != true)
            cachedTemplate.SipEnabled = false;
        if (domain.Features.UserAttributes.ShowSpeakerInfo == false)
            cachedTemplate.ShowSpeakerInfo = false;
        if (domain.Features.UserAttributes.MaskingEnabled == false)
            cachedTemplate.MaskingSettings = MaskingSettings.CreateDefault();
        if (domain.Features.Soundpad.Enabled == false)
            cachedTemplate.SoundpadEnabled = false;
    }

    public async Task SetDefaultRoomTemplate(string domainId, RoomTemplate roomTemplate)
    {
        var existingTemplate = await FindRoomTemplate(domainId);
        // A missing template is inserted whole. An existing one has only the listed fields set by
        // its stored Id, so its Id and DomainId are kept.
        if (existingTemplate == null)
            await _roomTemplateRepository.AddAsync(roomTemplate);
        else
        {
            var updates = Builders<RoomTemplate>.Update
                                                .Set(x => x.DefaultRoomModeratorType, roomTemplate.DefaultRoomModeratorType)
                                                .Set(x => x.AnonymousAccessTime, roomTemplate.AnonymousAccessTime)
                                                .Set(x => x.EnableLobby, roomTemplate.EnableLobby)
                                                .Set(x => x.PinEnabled, roomTemplate.PinEnabled)
                                                .Set(x => x.SipEnabled, roomTemplate.SipEnabled)
                                                .Set(x => x.AudioPolicy, roomTemplate.AudioPolicy)
                                                .Set(x => x.VideoPolicy, roomTemplate.VideoPolicy)
                                                .Set(x => x.ScreenSharePolicy, roomTemplate.ScreenSharePolicy)
                                                .Set(x => x.ShowSpeakerInfo, roomTemplate.ShowSpeakerInfo)
                                                .Set(x => x.SoundpadEnabled, roomTemplate.SoundpadEnabled)
                                                .Set(x => x.MaskingSettings, roomTemplate.MaskingSettings)
                                                .Set(x => x.ChatChannelsEnabled, roomTemplate.ChatChannelsEnabled);
            await _roomTemplateRepository.TryUpdateOne(existingTemplate.Id, updates);
        }

        // The cache receives the passed object as given, rather than a reread of the stored
        // document.
        await _cache.Set(GetDefaultRoomTemplateCacheKey(domainId), roomTemplate, CacheTtl);
    }

    /// <summary>
    /// Returns the first template for the domain, or null; if several exist, the first match
    /// decides.
    /// </summary>
    private async Task<RoomTemplate?> FindRoomTemplate(string domainId)
        => await _roomTemplateRepository.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId);

    /// <summary>
    /// Evaluated once when the type is first used, so the test-runner check is not repeated on each
    /// call.
    /// </summary>
    private static readonly TimeSpan CacheTtl = EnvironmentSettings.IsPlaywrightTestsRunner()
                                                    ? TimeSpan.Zero
                                                    : TimeSpan.FromMinutes(15);
}
