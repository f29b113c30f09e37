/*
 * Registers the room statistics parts with the dependency container: a MongoDB mapping for join
 * records, the statistics and report services, the repository for join records, two Excel report
 * generators and the module's translation strings. The services, repositories and generators here
 * are all registered as singletons.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Modules;

using JetBrains.Annotations;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Metrics;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.UsersFeatures;
using TelnoVik.Talk.Platform.Users;
using TelnoVik.Talk.Reports;
using TelnoVik.Talk.Rooms.Online;
using TelnoVik.Talk.Rooms.Statistics.Configuration;
using TelnoVik.Talk.Rooms.Statistics.Entities;
using TelnoVik.Talk.Rooms.Statistics.Reports;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;
using TelnoVik.Talk.Rooms.Statistics.Services;
using TelnoVik.Talk.Rooms.Statistics.Translations;
using TelnoVik.Talk.Translation.Extensions;

namespace TelnoVik.Talk.Rooms.Statistics;

/// <summary>
/// The listed modules give the users, rooms, stream viewers, metrics, audit log and user features
/// that the report service reads.
/// </summary>
[PublicAPI]
[DependsOn(typeof(PaginationModule))]
[DependsOn(typeof(MongoDbModule), typeof(UsersModule), typeof(RoomsModule), typeof(RoomsOnlineModule), typeof(MetricsModule), typeof(AuditLogModule), typeof(UsersFeaturesModules))]
public class RoomStatisticsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<RoomJoinStatistics, RoomStatisticsMap>();

        dependencies.AddSingleton<IRoomStatisticsService, RoomStatisticsService>();
        dependencies.AddSingleton<IRoomStatisticsReportService, RoomStatisticsReportService>();

        // Each AddSingleton call with an implementation type gets its own instance, so resolving
        // IExtendedRepository and IRepository returns two separate HeavyLoadExtendedRepository
        // objects.
        dependencies.AddSingleton<IExtendedRepository<RoomJoinStatistics>,
            HeavyLoadExtendedRepository<RoomJoinStatistics>>();
        dependencies.AddSingleton<IRepository<RoomJoinStatistics>,
            HeavyLoadExtendedRepository<RoomJoinStatistics>>();
        // Generators are keyed by report model type, with one for domain statistics and one for
        // room statistics.
        dependencies.AddSingleton<ExcelReportGenerator<DomainStatisticReportModel>,
            DomainStatisticsExcelReportGenerator>();
        dependencies.AddSingleton<ExcelReportGenerator<RoomStatisticsReportModel>, RoomStatisticsExcelReportGenerator
        >();
        // Adds the Russian and English labels defined in StatisticsTranslationData to the
        // registered translation data.
        dependencies.AddTranslationData<StatisticsTranslationData>();
    }
}
