/*
 * Print task state; Unknown is 0, so it is the default.
 */
namespace KE.API.FSprinterV3.TransportObjects
{
    public enum PrintStatus
    {
        Unknown,
        Executing,
        Success,
        Failed,
        Cancelled
    }
}
