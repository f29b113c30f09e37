/*
 * Declares report operations over room-join statistics for one domain: Excel and CSV writers that
 * write a file to the caller's Stream, and getters that return report models for a single room or
 * for the whole domain.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;

namespace TelnoVik.Talk.Rooms.Statistics.Services;

public interface IRoomStatisticsReportService
{
    Task WriteRoomExcelReportAsync(Stream outputStream, UserDomain domain, Actor actor, string roomName, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default);
    Task WriteDomainExcelReportAsync(Stream outputStream, UserDomain domain, Actor actor, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default);
    /// <summary>
    /// Unlike the other writers, the room CSV report takes no Actor.
    /// </summary>
    Task WriteRoomCsvReportAsync(Stream outputStream, UserDomain domain, string roomName, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default);
    Task WriteDomainStatisticsCsvReportAsync(Stream outputStream, UserDomain domain, Actor actor, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default);
    /// <summary>
    /// The getters accept an optional contentType, null by default, along with the same domain,
    /// range and cancellation token.
    /// </summary>
    Task<RoomStatisticsReportModel> GetRoomReportAsync(UserDomain domain, string roomName, DateTimeOffset from, DateTimeOffset to, string? contentType = null, CancellationToken token = default);
    Task<DomainStatisticReportModel> GetDomainStatisticsAsync(UserDomain domain, Actor actor, DateTimeOffset from, DateTimeOffset to, string? contentType = null, CancellationToken token = default);
}
