/*
 * Adapts the generic resource access service to conference recordings. Changing access first
 * checks that the recording exists, refuses most changes while the recording is still in progress,
 * and protects existing owners. Only then does it update the role model and store the merged user
 * ids and link access on the recording. Permission lookup gives the creator owner permissions and
 * gives link- or domain-scoped access viewer permissions. Otherwise it uses the role model, with a
 * local fallback when that call fails, then adjusts the removal permission and the summary-update
 * extra.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Actors.Extensions;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Permissions.Abstractions;
using TelnoVik.Talk.Permissions.Abstractions.Entities;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Permissions;
using TelnoVik.Talk.Resources;
using TelnoVik.Talk.Resources.Access;
using TelnoVik.Talk.Resources.Access.LinkAccess;
using TelnoVik.Talk.Resources.Access.Services;
using TelnoVik.Talk.UserRoles.WebService.Client;

namespace TelnoVik.Talk.Recordings.Services;

public class RecordingsResourceAccessService : ResourceAccessService
{
    public RecordingsResourceAccessService(IUserRolesWebServiceClient userRolesWebServiceClient,
                                           IRecordingsService recordingsService,
                                           ILogger<RecordingsResourceAccessService> logger) : base(userRolesWebServiceClient)
    {
        _logger                     = logger;
        _recordingsService = recordingsService;
    }

    public override ResourceType ResourceType => ResourceType.Recordings;

    public override async Task ChangeResourceAccess(string domainId, string resourceKey, ResourceAccess request)
    {
        var recording = await _recordingsService.GetByKey(domainId, resourceKey);
        if (recording == null)
            throw new NotFoundException($"Запись {resourceKey} не найдена.",
                                        LogLevel.Warning,
                                        "Запись {recordingKey} не найдена.",
                                        resourceKey
            );

        ResourceUserAccesses existingUserAccesses;
        // User accesses count as changed only when the request has at least one entry; otherwise
        // an empty collection stands in, so the later checks see no existing accesses.
        var userAccessChanged = request.UserAccesses is {Count: > 0};
        if (userAccessChanged)
            existingUserAccesses = await GetResourceUserAccesses(domainId, resourceKey);
        else
            existingUserAccesses = new ResourceUserAccesses([]);

        // This check runs before the owner checks and before any write, so a blocked request
        // changes nothing.
        ThrowIfNotAllowedDuringActiveRecording(recording, request, userAccessChanged, existingUserAccesses);

        string[]? patchedUserIds = null;
        if (userAccessChanged)
        {
            // For example, with existing owner U1, a request setting U1 to Editor or setting U2 to
            // Owner is rejected; with no existing owner both checks are skipped.
            var existedOwnerIds = existingUserAccesses.Where(x => x.RoleId == Roles.Owner.Id).Select(x => x.UserId).ToArray();
            if (existedOwnerIds is {Length: > 0})
            {
                if (request.UserAccesses.Any(x => existedOwnerIds.Contains(x.UserId) && x.RoleId != Roles.Owner.Id))
                    throw new BadRequestException("Нельзя лишать прав владельца записи.");
                if (request.UserAccesses.Any(x => !existedOwnerIds.Contains(x.UserId) && x.RoleId == Roles.Owner.Id))
                    throw new BadRequestException("Нельзя менять владельца записи.");
            }
            patchedUserIds = GetResultUserIds(recording, request.UserAccesses);

            // The role model is updated only on this path; a link-only request skips it, and
            // patchedUserIds stays null.
            await base.ChangeResourceAccess(domainId, resourceKey, request);
        }

        await _recordingsService.UpdateAccessSettings(recording.Id, patchedUserIds, request.LinkAccess);
    }

    public override async Task<IReadOnlyCollection<string>> GetActorResourcePermissions(string domainId, string resourceKey, Actor actor, IPermissionDescriptionsCollection actorPermissions)
    {
        var recording = await _recordingsService.GetByKey(domainId, resourceKey, true);
        // A missing recording yields an empty permission set instead of an exception.
        if (recording == null)
            return [];

        // The creator check comes first, so the creator gets owner permissions (minus removal if
        // not allowed) and never the summary-update extra.
        if (recording.CreatedBy?.Id == actor.Id)
            return ApplyRemoveOwnPermission(Roles.Owner.Permissions, actorPermissions);

        // UserWithLink scope applies to any actor type and Domain scope only to users; a user
        // listed in UserIds bypasses this shortcut and is resolved through the role model.
        var isUserSpecifiedInAccesses = actor.Type == ActorType.User && (recording.UserIds?.Contains(actor.Id) ?? false);
        if ((recording.LinkAccess?.Scope is ResourceLinkAccessScope.UserWithLink
             || (recording.LinkAccess?.Scope is ResourceLinkAccessScope.Domain && actor.Type == ActorType.User))
            && !isUserSpecifiedInAccesses)
            return ApplyAdditionalPermissions(Roles.Viewer.Permissions, recording, actor);

        IReadOnlyCollection<string> permissions;
        try
        {
            permissions = await base.GetActorResourcePermissions(domainId, resourceKey, actor, actorPermissions);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Ошибка получения прав на ресурс из ролевой модели. Получаем права доступа резервным способом");
            // The fallback grants a plain role without consulting the role model's per-user
            // assignments.
            permissions = GetFallbackRecordingsPermissions(recording, actor);
        }

        // Removal trimming is applied before the summary-update extra is added.
        return ApplyAdditionalPermissions(ApplyRemoveOwnPermission(permissions, actorPermissions), recording, actor);
    }

    protected override async Task<ResourceLinkAccess> GetResourceLinkAccess(string domainId, string resourceKey)
    {
        var recording = await _recordingsService.GetByKey(domainId, resourceKey);
        return recording == null
                   ? new ResourceLinkAccess(ResourceLinkAccessScope.Restricted)
                   : recording.LinkAccess;
    }

    private static string[] GetResultUserIds(ConferenceRecording recording, IEnumerable<ResourceUserAccess> resourceUserRoles)
    {
        // For example, UserIds [A,B] with request {C: Viewer, B: None} gives granted [C] and
        // removed [B]; the union makes [A,B,C], and Except returns [A,C] without duplicates.
        var grantedUserIds = resourceUserRoles
                             .Where(x => x.RoleId != Roles.None.Id)
                             .Select(x => x.UserId)
                             .ToArray();

        var removUserId = resourceUserRoles.Where(x => x.RoleId == Roles.None.Id).Select(x => x.UserId).ToArray();
        if (recording.UserIds != null)
            grantedUserIds = recording.UserIds.Union(grantedUserIds).ToArray();
        return grantedUserIds.Except(removUserId).ToArray();
    }

    private IReadOnlyCollection<string> GetFallbackRecordingsPermissions(ConferenceRecording recording, Actor actor)
    {
        // A user actor always gets at least Viewer here; a non-user actor gets permissions only if
        // the recording allows anonymous access.
        if (actor.Type != ActorType.User && !recording.AllowAnonymousAccess)
            return [];
        var permissions = Roles.Viewer.Permissions;
        if (recording.CreatedBy?.Id == actor.Id)
            permissions = Roles.Owner.Permissions;

        return permissions;
    }

    private static IReadOnlyCollection<string> ApplyRemoveOwnPermission(IReadOnlyCollection<string> permissions, IPermissionDescriptionsCollection actorPermissions)
    {
        // If the actor holds the remove-own permission, the list is kept; otherwise the removal
        // permission is stripped.
        return actorPermissions.TryGetValue(new PermissionRef(PermissionConstants.ResourceType, PermissionConstants.RemoveOwnRecordingPermission), out _)
                   ? permissions
                   : [..permissions.Except([PermissionConstants.RemoveRecordingPermission])];
    }

    private static IReadOnlyCollection<string> ApplyAdditionalPermissions(IReadOnlyCollection<string> permissions, ConferenceRecording recording, Actor actor)
    {
        // The summary-update permission goes to user actors listed in UserIds, or to participants
        // when no UserIds list exists.
        string[] additinalPermission = actor.Type == ActorType.User
                                       && ((recording.UserIds?.Contains(actor.Id) ?? false)
                                           || (recording.UserIds == null && recording.Participants.Any(p => p.UserId == actor.Id)))
                                           ? ["recordings.summary.update"]
                                           : [];
        return [..permissions, ..additinalPermission];
    }

    private static void ThrowIfNotAllowedDuringActiveRecording(ConferenceRecording recording, ResourceAccess request, bool userAccessChanged, ResourceUserAccesses existingUserAccesses)
    {
        // These restrictions apply only while the upload status is Recording.
        if (recording.UploadStatus != MediaUploadStatus.Recording)
            return;

        var changeLinkAccess = request.LinkAccess != null;
        // A request that only touches editors is still allowed during recording, but any
        // link-access change is not.
        var changeUserAccesses = userAccessChanged && !IsEditorRelatedChange(request.UserAccesses, existingUserAccesses);
        if (changeLinkAccess || changeUserAccesses)
            throw new BadRequestException($"Запись встречи не завершена");
    }

    private static bool IsEditorRelatedChange(IReadOnlyCollection<ResourceUserAccess> requestedAccesses, ResourceUserAccesses existingAccesses)
    {
        // ToDictionary throws if the existing accesses contain the same user twice.
        var existingRoleByUserId = existingAccesses.ToDictionary(x => x.UserId, x => x.RoleId);

        // Each entry must either grant Editor or concern a user who is already Editor; for
        // example, {U1: Editor} passes, while {U2: Viewer} fails when U2 is currently Viewer.
        return requestedAccesses.All(x => x.RoleId == Roles.Editor.Id || existingRoleByUserId.GetValueOrDefault(x.UserId) == Roles.Editor.Id);
    }

    private readonly ILogger<RecordingsResourceAccessService> _logger;
    private readonly IRecordingsService                _recordingsService;
}
