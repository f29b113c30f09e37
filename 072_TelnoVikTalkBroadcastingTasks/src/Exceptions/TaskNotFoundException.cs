/*
 * Exception type with no members beyond those inherited from Exception.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Exceptions
{
    public class TaskNotFoundException : Exception
    {

    }
}
