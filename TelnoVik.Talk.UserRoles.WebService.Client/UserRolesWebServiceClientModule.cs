/*
 * Registers the user-roles client as a singleton in a module that declares a dependency on
 * TalkClientCommonModule. It also binds the client settings from the "UserRolesWebServiceClient"
 * configuration section through AddOptions.
 */
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.UserRoles.WebService.Client;

[DependsOn(typeof(TalkClientCommonModule))]
public class UserRolesWebServiceClientModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IUserRolesWebServiceClient, UserRolesWebServiceClient>();
    }
}

public static class UserRolesWebServiceClientConfigurationExtensions
{
    /// <summary>
    /// The module does not call this, so the host has to call it itself to bind the settings.
    /// </summary>
    public static IServiceCollection AddUserRolesWebServiceClientSettings(this IServiceCollection dependencies, IConfiguration configuration)
        => dependencies.AddOptions<UserRolesWebServiceClientConfiguration>(configuration, section: "UserRolesWebServiceClient");
}
