/*
 * Cached room data, holding only whether the room is a stream.
 */
namespace TelnoVik.Talk.Dlp.EventsProducers.Cache
{
    public record RoomCacheEntry(bool IsStream);
}
