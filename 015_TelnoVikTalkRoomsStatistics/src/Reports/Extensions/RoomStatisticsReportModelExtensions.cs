/*
 * Sends one metric that records how long a room report's stream-viewer data took to build, tagged
 * with the domain, the room, the requesting user and the report range.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Metrics;
using TelnoVik.Talk.Metrics.Entities;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Rooms.Statistics.Reports.Extensions;

[PublicAPI]
public static class RoomStatisticsReportModelExtensions
{
    public static void SendRoomStatisticsReportMetrics(
        this RoomStatisticsReportModel model,
        IMetricsService metricsService,
        UserDomain domain,
        Actor currentUser)
    {
        // No metric is sent for reports with zero stream viewers.
        if (model.Metrics.StreamViewersCount == 0)
            return;

        var userInfo = currentUser.AsUserInfo();

        var metricTags = new Dictionary<string, string>
        {
            ["domainId"] = domain.Id,
            ["roomName"] = model.RoomName,
            ["userSid"] = userInfo?.UserId ?? userInfo?.AnonymousId ?? string.Empty,
            ["from"] = model.From.ToString("s"),
            ["to"] = model.To.ToString("s"),
        };

        var metricValues = new Dictionary<string, int>
        {
            ["buildDurationSeconds"] = model.Metrics.StreamViewersBuildSecondsDuration,
        };

        var metric = Metric.Create("room", "createRoomStatisticsReport", metricValues, metricTags);

        metricsService.Send(metric);
    }
}
