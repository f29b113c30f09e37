/*
 * Hosts the resources modules with a note resource type and tests access, permissions and links.
 * NoteAccessService is registered by NotesResourcesModule and gets user accesses and permissions
 * from the user-roles web service, which a LoopbackHttpServer imitates through UserRolesService.
 * The first two tests check the requests sent to that service, its API key header and the mapped
 * roles and permissions, and that an anonymous actor causes no request. The third test checks that
 * a link stored through IResourceLinkService is found from either end and that adding it reversed
 * does not duplicate it.
 */
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Resources;
using TelnoVik.Talk.Resources.LinkAccess;
using TelnoVik.Talk.Resources.Services;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;
using TelnoVik.Talk.UserRoles.WebService.Client;
using Tests.TelnoVikTalkClientCommon;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkResources;

/// <summary>A resource type as a Talk part writes one: its access comes from the user-roles service, its link access from the part.</summary>
public class NoteAccessService : ResourceAccessService
{
    public NoteAccessService(IUserRolesWebServiceClient client) : base(client) { }
    public override ApiResourceType ResourceType => ApiResourceType.Note;
    /// <summary>
    /// Each note gets domain scope whatever its domain and key are; the first test sees this scope
    /// in access.LinkAccess.
    /// </summary>
    protected override Task<ResourceLinkAccess?> GetResourceLinkAccess(string domainId, string resourceKey)
        => Task.FromResult<ResourceLinkAccess?>(new ResourceLinkAccess(ResourceLinkAccessScope.Domain));
}

/// <summary>A signed-in user as the resource services see one: its type and id.</summary>
public class UserActor(string id) : Actor(null)
{
    /// <summary>
    /// Because the actor is reported as a user, the permission lookup asks the service with this
    /// id; in the first test, u1 appears in the permissions path.
    /// </summary>
    public override ActorType Type => ActorType.User;
    public override string Id => id;
    public override string UserFriendlyDisplayId => id;
    public override string DisplayId => id;
    public override bool IsAnonymous => false;
    public override bool Disabled => false;
    public override Owner ToOwner() => throw new NotSupportedException();
    public override UserInfo AsUserInfo() => throw new NotSupportedException();
}

/// <summary>
/// UseBackyard&lt;NotesResourcesModule&gt; brings in the modules listed in DependsOn. This module
/// only adds NoteAccessService as an IResourceAccessService, which the tests get back from
/// IResourceAccessServiceProvider by ApiResourceType.Note.
/// </summary>
[DependsOn(typeof(MongoDbModule), typeof(CommonModule), typeof(ResourceModule), typeof(ResourcesModule), typeof(UserRolesWebServiceClientModule))]
public class NotesResourcesModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
        => dependencies.AddSingleton<IResourceAccessService, NoteAccessService>();
}

public class ResourcesTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;
    public ResourcesTests(MongoServerFixture mongo) => _mongo = mongo;

    private IHost StartHost(string userRolesUrl)
    {
        var host = new HostBuilder()
                   .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                   {
                       ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
                       ["UserRolesWebServiceClient:Url"] = userRolesUrl,
                       ["UserRolesWebServiceClient:ApiKey"] = "roles-key",
                   }))
                   .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration)
                                                                     .AddUserRolesWebServiceClientSettings(context.Configuration))
                   .UseBackyard<NotesResourcesModule>()
                   .Build();
        // The host is started before it is returned, so callers get a running host and dispose it
        // with using.
        host.Start();
        return host;
    }

    /// <summary>
    /// The reply is chosen by path: a path ending in /permissions gets the permission list, and
    /// every other path gets the user-role list. For example, .../users/u1/permissions gets view
    /// and edit, and .../users gets u1 as editor and u2 as viewer.
    /// </summary>
    private static (int, string) UserRolesService(LoopbackHttpServer.Received r) => r.PathAndQuery.EndsWith("/permissions")
        ? (200, """{"permissions":[{"id":"view"},{"id":"edit"}]}""")
        : (200, """{"users":[{"userId":"u1","resourceRole":{"roleId":"editor"}},{"userId":"u2","resourceRole":{"roleId":"viewer"}}]}""");

    [Fact]
    public async Task Resource_access_and_a_users_permissions_come_from_the_user_roles_service()
    {
        using var userRoles = new LoopbackHttpServer(UserRolesService);
        using var host = StartHost(userRoles.Url);
        var service = host.Services.GetRequiredService<IResourceAccessServiceProvider>().GetResourceAccessService(ApiResourceType.Note);

        var access = await service.GetResourceAccess("d1", "note-1");
        var permissions = await service.GetActorResourcePermissions("d1", "note-1", new UserActor("u1"), null);

        // The requests arrive in call order: first the resource's users, then u1's permissions.
        // The domain, type and key appear in the paths as given.
        Assert.Equal(new[] { "/v1/domains/d1/resources/Note/note-1/users", "/v1/domains/d1/resources/Note/note-1/users/u1/permissions" },
                     userRoles.Requests.Select(r => r.PathAndQuery));
        // Only the first request's header is checked for the configured API key.
        Assert.Equal("roles-key", userRoles.Requests[0].Headers["X-API-Key"]);
        // The accesses are ordered by user id, so the assertion does not depend on the order the
        // service returned them in.
        Assert.Equal(new[] { ("u1", "editor"), ("u2", "viewer") }, access.UserAccesses.Select(x => (x.UserId, x.RoleId)).OrderBy(x => x.UserId));
        Assert.Equal(ResourceLinkAccessScope.Domain, access.LinkAccess.Scope);
        Assert.Equal(new[] { "view", "edit" }, permissions);
    }

    [Fact]
    public async Task An_actor_that_is_no_user_gets_no_resource_permissions_and_the_service_is_not_asked()
    {
        using var userRoles = new LoopbackHttpServer(UserRolesService);
        using var host = StartHost(userRoles.Url);
        var service = host.Services.GetRequiredService<IResourceAccessServiceProvider>().GetResourceAccessService(ApiResourceType.Note);

        var permissions = await service.GetActorResourcePermissions("d1", "note-1", new AnonymousActor(null), null);

        Assert.Empty(permissions);
        // The server received no request, so the empty list came without asking the service.
        Assert.Empty(userRoles.Requests);
    }

    [Fact]
    public async Task A_link_is_found_from_either_end_and_adding_it_reversed_keeps_one_link()
    {
        // No loopback server is started, because this test uses only the link service backed by
        // Mongo.
        using var host = StartHost("http://127.0.0.1:1/");
        var links = host.Services.GetRequiredService<IResourceLinkService>();
        // A fresh domain keeps links stored in earlier runs out of FindLinks.
        var domain = Guid.NewGuid().ToString("N");

        await links.AddLink(domain, ResourceType.Note, "note-1", ResourceType.Whiteboard, "board-1");
        // This adds the same pair again with its ends swapped; the single result from each end
        // below shows that no second link was stored.
        await links.AddLink(domain, ResourceType.Whiteboard, "board-1", ResourceType.Note, "note-1");

        var fromBoard = Assert.Single(await links.FindLinks(domain, ResourceType.Whiteboard, "board-1"));
        Assert.Equal("note-1", fromBoard.Key);
        Assert.Single(await links.FindLinks(domain, ResourceType.Note, "note-1"));
    }
}
