/*
 * Holds one batch of items with the next offset and whether more remain.
 */
namespace TelnoVik.Billy.Abonents.Common
{
    public record PortalSyncResult<T>(T[] Items, long NextOffset, bool HasMore);
}
