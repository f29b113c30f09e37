/*
 * Registers the DLP event producer, its room cache and its user lookup as singletons, and depends
 * on the user domain, conference history, rooms and DLP common modules.
 */
using System;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.ConferencesHistory;
using TelnoVik.Talk.Dlp.Common;
using TelnoVik.Talk.Dlp.EventsProducers.Cache;
using TelnoVik.Talk.Platform.UserDomains;
using TelnoVik.Talk.Rooms;

namespace TelnoVik.Talk.Dlp.EventsProducers
{
    [DependsOn(new[]
    {
        typeof(UserDomainsModule),
        typeof(ConferenceHistoryModule),
        typeof(RoomsModule),
        typeof(DlpCommonModule)
    })]
    public class DlpEventsProducersModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // As a singleton, one RoomsCache instance and its cache serve every producer call.
            dependencies.AddSingleton<IRoomsCache, RoomsCache>();
            dependencies.AddSingleton<IDlpEventsProducer, DlpEventsProducer>();
            dependencies.AddSingleton<IDlpUsersService, DlpUsersService>();
            dependencies.AddSingleton(TimeProvider.System);
        }
    }
}
