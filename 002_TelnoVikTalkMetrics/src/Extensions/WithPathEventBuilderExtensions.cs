/*
 * Adds the user's Id as the "userSid" event variable when a user is given; for null the builder
 * comes back unchanged.
 */
using Kontur.Metrika.Api.Producer.Builder;

using TelnoVik.Talk.Platform.Users.Domain;


namespace TelnoVik.Talk.Metrics.Extensions;

public static class WithPathEventBuilderExtensions
{
    public static WithPathEventBuilder AddUserRefVariable(this WithPathEventBuilder eventBuild, UserRef? user)
    {
        if (user is not null)
            eventBuild = eventBuild.SetVariable("userSid", user.Id);

        return eventBuild;
    }
}
