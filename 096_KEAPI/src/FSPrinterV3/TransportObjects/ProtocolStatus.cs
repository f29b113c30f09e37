/*
 * Protocol outcome; Unknown is 0, so it is the default.
 */
namespace KE.API.FSprinterV3.TransportObjects
{
    public enum ProtocolStatus
    {
        Unknown,
        OK,
        Error
    }
}
