/*
 * A parameterless subtype of StartContainerException, so any handler for the base type also
 * catches it.
 */
namespace TelnoVik.Talk.Broadcasting.Push.Executors.Exceptions;

public class HostAllocationException : StartContainerException
{
    public HostAllocationException()
    {
    }
}
