/*
 * Registers the recordings feature with the dependency injection container. The DependsOn
 * attribute names the modules it builds on. ConfigureDependencies adds four recording entity types
 * with their map classes to the MongoDB context and registers one ExtendedRepository singleton per
 * entity. It then registers singleton implementations of the recording services: resource access,
 * notifications, view and storage statistics, DLP events, webhooks, video editing and volume
 * checking.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Broadcasting.Pull.Executors;
using TelnoVik.Talk.Chat;
using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Dlp.EventsProducers;
using TelnoVik.Talk.Experiments;
using TelnoVik.Talk.FileStorage;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics;
using TelnoVik.Talk.Platform.UserDomains.UsersFeatures;
using TelnoVik.Talk.Recordings.Configuration;
using TelnoVik.Talk.Recordings.Dlp;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Services;
using TelnoVik.Talk.Recordings.Services.VideoEditor;
using TelnoVik.Talk.Recordings.Volume;
using TelnoVik.Talk.Recordings.Webhooks;
using TelnoVik.Talk.Resources.Access.Services;
using TelnoVik.Talk.Resources.Services;
using TelnoVik.Talk.Rooms.Online;
using TelnoVik.Talk.Rooms.Statistics;
using TelnoVik.Talk.Webhooks;
using TelnoVik.Talk.Metrics;

namespace TelnoVik.Talk.Recordings;

[DependsOn(typeof(MongoDbModule),
           typeof(MetricsModule),
           typeof(FileStorageModule),
           typeof(RoomsOnlineModule),
           typeof(ChatModule),
           typeof(UsersFeaturesModules),
           typeof(BroadcastingPullExecutorsModule),
           typeof(StoredStatisticsModule),
           typeof(RoomStatisticsModule),
           typeof(ExperimentsModule),
           typeof(DlpEventsProducersModule),
           typeof(PaginationModule),
           typeof(WebhooksModule))]
public class RecordingsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.ConfigureMongoDbContext(
            builder =>
            {
                builder.TryAddEntity<ConferenceRecording, ConferenceRecordingMap>(dependencies);
                // ConferenceRecordingTask is paired with ConferenceRecordingModifiedMap, unlike
                // the other entities, whose maps share their entity's name.
                builder.TryAddEntity<ConferenceRecordingTask, ConferenceRecordingModifiedMap>(dependencies);
                builder.TryAddEntity<RecordingViewsStatistics, RecordingViewsStatisticsMap>(dependencies);
                builder.TryAddEntity<RecordingViewerMark, RecordingViewerMarkMap>(dependencies);
            });

        // Singleton repositories live as long as the container and are shared by every service
        // that resolves them.
        dependencies.AddSingleton<IExtendedRepository<RecordingViewerMark>, ExtendedRepository<RecordingViewerMark>>();
        dependencies.AddSingleton<IExtendedRepository<RecordingViewsStatistics>, ExtendedRepository<RecordingViewsStatistics>>();
        dependencies.AddSingleton<IExtendedRepository<ConferenceRecordingTask>, ExtendedRepository<ConferenceRecordingTask>>();
        dependencies.AddSingleton<IExtendedRepository<ConferenceRecording>, ExtendedRepository<ConferenceRecording>>();

        dependencies.AddSingleton<IResourceAccessService, RecordingsResourceAccessService>();
        // RecordingsService is registered here and again for IRecordingsService. Each AddSingleton
        // call with an implementation type builds its own instance, so the two interfaces resolve
        // to separate RecordingsService objects.
        dependencies.AddSingleton<IResourceService, RecordingsService>();

        dependencies.AddSingleton<IDlpRecordingEventsSender, DlpRecordingEventsSender>();
        dependencies.AddSingleton<IRecordingsNotificationService, RecordingsNotificationService>();
        dependencies.AddSingleton<IRecordingsService, RecordingsService>();
        dependencies.AddSingleton<IRecordingViewsStatisticsService, RecordingViewsStatisticsService>();
        dependencies.AddSingleton<IRecordingsStorageStatisticsService, RecordingsStorageStatisticsService>();

        dependencies.AddSingleton<IWebhooksRecordingSender, WebhooksRecordingSender>();

        dependencies.AddSingleton<IRecordingVideoEditorService, RecordingVideoEditorService>();

        dependencies.AddSingleton<IRecordingVolumeChecker, RecordingVolumeChecker>();
    }
}
