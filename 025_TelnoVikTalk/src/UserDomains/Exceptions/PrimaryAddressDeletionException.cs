/*
 * Plain exception with no message or data, used as a signal only.
 */
namespace TelnoVik.Talk.UserDomains.Exceptions
{
    public class PrimaryAddressDeletionException : Exception
    {
        public PrimaryAddressDeletionException()
        {
        }
    }
}
