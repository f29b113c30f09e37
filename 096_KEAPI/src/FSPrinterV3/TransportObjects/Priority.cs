/*
 * Task priority; Normal is 0, so an unset value means Normal.
 */
namespace KE.API.FSprinterV3.TransportObjects
{
    public enum Priority
    {
        Normal,
        Low
    }
}
