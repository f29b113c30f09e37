namespace TelnoVik.Talk.Rooms.Statistics.Services;

public partial class RoomStatisticsService
{
    /// <summary>
    /// Visits already saved and still held by the batching processor were seen active in this
    /// batch: their last activity moves to the batch's time.
    /// </summary>
    private async Task UpdateRoomJoinStatistics(string[] ids)
    {
        if (ids.Length == 0)
            return;

        await _roomStatisticsRepository.TryUpdateAll(ids, x => x.LastActivityTime, () => DateTime.UtcNow);
    }
}
