/*
 * A parameterless exception with no message or data, used as the base for HostAllocationException.
 */
namespace TelnoVik.Talk.Broadcasting.Push.Executors.Exceptions
{
    public class StartContainerException : Exception
    {
        public StartContainerException()
        {
        }
    }
}
