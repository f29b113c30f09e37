/*
 * Event naming a newly created broadcasting task by its id.
 */
namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Domain;

public record NewBroadcastingTaskEvent(string TaskId)
{
    public NewBroadcastingTaskEvent()
        : this(string.Empty)
    {
    }
}
