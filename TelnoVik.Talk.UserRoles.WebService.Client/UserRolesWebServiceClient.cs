/*
 * Calls the user-roles web service through the shared ITalkApiSender with one configuration made
 * at construction. Each method builds the route variables for one path of
 * UserRolesWebServiceApiPaths, sends the request, and passes the answer to EnsureResponse or
 * EnsureSuccessful together with the method's own name. GetUserRoles and ChangeUserRoles share the
 * UserRoles path and differ only in HTTP verb (GET and PATCH); resource methods use
 * ResourceVariables, and the permissions call adds the user to them.
 */
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.UserRoles.WebService.Api;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.UserRoles.WebService.Client;

/// <summary>
/// Each method maps to one route of UserRolesWebServiceApiPaths; an unsuccessful answer throws.
/// </summary>
public class UserRolesWebServiceClient : IUserRolesWebServiceClient
{
    public UserRolesWebServiceClient(ITalkApiSender sender, UserRolesWebServiceClientConfiguration configuration)
    {
        _sender = sender;
        // The settings are read once here: Url, ApiKey and Timeout are handed to the
        // configuration, with the key marked as an api-key token, so changing the settings object
        // later has no effect on this client.
        _config = new TalkApiClientConfiguration(configuration.Url, configuration.ApiKey, AuthTokenType.ApiKey, configuration.Timeout);
    }

    public async Task<ApiUserRoleRefs> GetUserRoles(string domainId, string userId)
    {
        var response = await _sender.Get<ApiUserRoleRefs>(_config, UserRolesWebServiceApiPaths.UserRoles, UserVariables(domainId, userId));
        return response.EnsureResponse("GetUserRoles");
    }

    public async Task ChangeUserRoles(string domainId, string userId, ApiChangeUserRolesRequest request)
    {
        var response = await _sender.Patch(_config, UserRolesWebServiceApiPaths.UserRoles, request, UserVariables(domainId, userId));
        response.EnsureSuccessful("ChangeUserRoles");
    }

    public async Task ChangeResourceUsersAccess(string domainId, ApiResourceType resourceType, string resourceId, ApiChangeResourceAccessRequest request)
    {
        // Access changes go out as a PUT with the request as body, whereas role changes at 143 use
        // PATCH.
        var response = await _sender.Put(_config, UserRolesWebServiceApiPaths.ResourceAccess, request, ResourceVariables(domainId, resourceType, resourceId));
        response.EnsureSuccessful("ChangeResourceUsersAccess");
    }

    public async Task<ApiResourceUsers> GetResourceUsers(string domainId, ApiResourceType resourceType, string resourceId)
    {
        var response = await _sender.Get<ApiResourceUsers>(_config, UserRolesWebServiceApiPaths.ResourceUsers, ResourceVariables(domainId, resourceType, resourceId));
        return response.EnsureResponse("GetResourceUsers");
    }

    public async Task<ApiUserResourcePermissions> GetUserResourcePermissions(string domainId, ApiResourceType resourceType, string resourceId, string userId)
    {
        // ResourceVariables returns a new dictionary on every call, so adding userId here changes
        // no shared state.
        var variables = ResourceVariables(domainId, resourceType, resourceId);
        variables["userId"] = userId;
        var response = await _sender.Get<ApiUserResourcePermissions>(_config, UserRolesWebServiceApiPaths.ResourceUserPermissions, variables);
        return response.EnsureResponse("GetUserResourcePermissions");
    }

    /// <summary>
    /// The keys are the route variable names sent with the path, so they must match the names in
    /// the path.
    /// </summary>
    private static Dictionary<string, string> UserVariables(string domainId, string userId) => new()
        {
            ["domainId"] = domainId,
            ["userId"] = userId,
        };

    /// <summary>
    /// The resource type goes into the route as its enum member name, so renaming a member of
    /// ApiResourceType changes the requested route.
    /// </summary>
    private static Dictionary<string, string> ResourceVariables(string domainId, ApiResourceType resourceType, string resourceId) => new()
        {
            ["domainId"] = domainId,
            ["resourceType"] = resourceType.ToString(),
            ["resourceId"] = resourceId,
        };

    private readonly ITalkApiSender _sender;
    private readonly ITalkApiClientConfiguration _config;
}
