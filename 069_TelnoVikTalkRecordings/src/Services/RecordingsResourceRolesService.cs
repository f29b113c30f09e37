/*
 * Decides and changes who may access a conference recording, on top of the generic resource role
 * service. To change access, it loads the recording, protects existing owners when per-user roles
 * are sent, forwards the request to the base service, then saves the merged user ids and link
 * access on the recording. To read permissions, the creator gets owner rights; for anyone else, an
 * experiment flag chooses between link-scope viewer rights plus the base role lookup, and a local
 * fallback based on actor type and anonymous access. Owner, lookup and fallback results then lose
 * recording removal when the actor lacks a dedicated permission.
 */
using JetBrains.Annotations;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Experiments.Services;
using TelnoVik.Talk.Permissions.Abstractions.Entities;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Permissions;
using TelnoVik.Talk.Resources;
using TelnoVik.Talk.Resources.LinkAccess;
using TelnoVik.Talk.Resources.Services;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;
using TelnoVik.Talk.UserRoles.WebService.Client;

namespace TelnoVik.Talk.Recordings.Services;

public class RecordingsResourceRolesService : ResourceRolesService
{
    public RecordingsResourceRolesService(
        [NotNull] IUserRolesWebServiceClient userRolesWebServiceClient,
        [NotNull] IExperimentService experimentService,
        [NotNull] IRecordingsService recordingsService,
        [NotNull] IUserDomainsService domainsService,
        [NotNull] ILogger<RecordingsResourceRolesService> logger
        ) : base(userRolesWebServiceClient)
    {
        _experimentService = experimentService;
        _logger = logger;
        _domainsService = domainsService;
        _recordingsService = recordingsService;
    }

    public override ApiResourceType ResourceType => ApiResourceType.ConferenceRecording;

    /// <summary>
    /// Per-user roles are validated and forwarded only when the request has at least one user
    /// entry; the link access is saved on the recording in every case, with null user ids when no
    /// users were sent.
    /// </summary>
    public override async Task ChangeResourceAccess(string domainId, string resourceKey, ResourceAccess request)
    {
        var recording = await _recordingsService.GetByKey(resourceKey);
        // A missing key fails with a not-found error logged at warning level, before anything is
        // changed.
        if (recording == null)
            throw new NotFoundException($"Запись {resourceKey} не найдена.", LogLevel.Warning, "Запись {recordingKey} не найдена.", resourceKey);
        string[]? patchedUserIds = null;
        if (request.UsersAccess is { Count: > 0 })
        {
            var usersAccess = await GetResourceUsersAccess(domainId, resourceKey);
            var existedOwnerIds = usersAccess.Where(x => x.RoleId == "owner").Select(x => x.UserId).ToArray();
            // If the role model has no owner, both owner guards are skipped and the request may
            // assign the owner role freely.
            if (existedOwnerIds is { Length: > 0 })
            {
                // Example: if user A owns the recording, an entry giving A any other role is
                // rejected here; an entry giving user B the owner role is rejected by the next
                // check.
                if (request.UsersAccess.Any(x => existedOwnerIds.Contains(x.UserId) && x.RoleId != "owner"))
                    throw new BadRequestException("Нельзя лишать прав владельца записи.");

                if (request.UsersAccess.Any(x => !existedOwnerIds.Contains(x.UserId) && x.RoleId == "owner"))
                    throw new BadRequestException("Нельзя менять владельца записи.");
            }

            patchedUserIds = GetResultUserIds(recording, request.UsersAccess);

            // The role model is updated before the recording's own fields, so if this call throws,
            // UpdateAccessSettings is never reached.
            await base.ChangeResourceAccess(domainId, resourceKey, request);
        }

        await _recordingsService.UpdateAccessSettings(recording.Id, patchedUserIds, request.LinkAccess);
    }

    public override async Task<IReadOnlyCollection<string>> GetActorResourcePermissions(
        string domainId,
        string resourceKey,
        Actor actor,
        IPermissionDescriptionsCollection actorPermissions
        )
    {
        // Deleted recordings still resolve here, so their creator keeps owner rights;
        // GetResourceLinkAccess excludes deleted ones.
        var recording = await _recordingsService.GetByKey(domainId, resourceKey, includeDeleted: true);
        if (recording == null)
            return Array.Empty<string>();

        if (recording.CreatedBy.Id == actor.Id)
            return ApplyRemoveOwnPermission(Roles.Owner.Permissions, actorPermissions);

        IReadOnlyCollection<string> permissions;
        var domainAddress = await _domainsService.EnsurePublicDomainAddress(domainId);
        // The experiment is decided per actor and per the domain's public address URL.
        var isExperimentEnabled = await _experimentService.IsExperimentEnabled("RecordingsRoleModel", actor.Id, domainAddress.Url);
        if (isExperimentEnabled)
        {
            // && binds tighter than ||, so the actor-type check applies only to the second scope,
            // and a public link gives viewer rights to any actor. These viewer rights are returned
            // without ApplyRemoveOwnPermission.
            if (recording.LinkAccess?.Scope == ResourceLinkAccessScope.Public ||
                recording.LinkAccess?.Scope == ResourceLinkAccessScope.ForKonturOrUser && actor.Type == ActorType.User)
            {
                return Roles.Viewer.Permissions;
            }

            // If the base role lookup fails, the error is logged and the local fallback answers
            // instead.
            try
            {
                permissions = await base.GetActorResourcePermissions(domainId, resourceKey, actor, actorPermissions);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Ошибка получения прав на ресурс из ролевой модели. Получаем права доступа резервным способом");
                permissions = GetFallbackRecordingsPermissions(recording, actor);
            }
        }
        else
            permissions = GetFallbackRecordingsPermissions(recording, actor);

        return ApplyRemoveOwnPermission(permissions, actorPermissions);
    }

    protected override async Task<ResourceLinkAccess> GetResourceLinkAccess(string domainId, string resourceKey)
    {
        var recording = await _recordingsService.GetByKey(domainId, resourceKey, includeDeleted: false);
        return recording == null ? new ResourceLinkAccess(ResourceLinkAccessScope.NoAccess) : recording.LinkAccess;
    }

    /// <summary>
    /// Requested ids with role none are removed and all others are added to the stored ids.
    /// Example: stored [a, b] with request {b: none, c: viewer} gives [a, c].
    /// </summary>
    private static string[] GetResultUserIds(ConferenceRecording recording, IReadOnlyCollection<ResourceUserAccess> resourceUserRoles)
    {
        var correctUserIds = resourceUserRoles.Where(x => x.RoleId != "none").Select(x => x.UserId).ToArray();
        var incorrectUserIds = resourceUserRoles.Where(x => x.RoleId == "none").Select(x => x.UserId).ToArray();
        if (recording.UserIds != null)
            correctUserIds = recording.UserIds.Union(correctUserIds).ToArray();
        return correctUserIds.Except(incorrectUserIds).ToArray();
    }

    private IReadOnlyCollection<string> GetFallbackRecordingsPermissions(ConferenceRecording recording, Actor actor)
    {
        // Non-user actors get nothing unless the recording allows anonymous access; users get
        // viewer rights, or owner rights if they created the recording.
        if (actor.Type != ActorType.User && !recording.AllowAnonymousAccess)
            return Array.Empty<string>();
        var permissions = Roles.Viewer.Permissions;
        if (recording.CreatedBy.Id == actor.Id)
            permissions = Roles.Owner.Permissions;
        return permissions;
    }

    private static IReadOnlyCollection<string> ApplyRemoveOwnPermission(IReadOnlyCollection<string> permissions, [NotNull] IPermissionDescriptionsCollection actorPermissions)
    {
        // Without the talk removeOwnRecordings permission, recordings.remove is removed from the
        // set; Except also drops duplicate entries.
        if (!actorPermissions.TryGetValue(new PermissionRef("talk", "removeOwnRecordings"), out _))
            return permissions.Except(["recordings.remove"]).ToArray();

        return permissions;
    }

    private readonly IExperimentService _experimentService;
    private readonly ILogger<RecordingsResourceRolesService> _logger;
    private readonly IUserDomainsService _domainsService;
    private readonly IRecordingsService _recordingsService;
}
