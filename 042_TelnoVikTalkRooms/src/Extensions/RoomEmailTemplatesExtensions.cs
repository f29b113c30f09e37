/*
 * Registers RoomEmailTemplates as options bound from the configuration section
 * EmailSender:Templates, and returns the same collection so registrations can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Rooms.Configuration;

namespace TelnoVik.Talk.Rooms.Extensions;

public static class RoomEmailTemplatesExtensions
{
    public static IServiceCollection AddRoomEmailTemplates(this IServiceCollection dependencies, IConfiguration configuration)
        => dependencies.AddOptions<RoomEmailTemplates>(configuration, "EmailSender:Templates");
}
