/*
 * Command message that names, by id, the broadcasting task to retry.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Domain;

public interface IRetryBroadcastingTaskCommand
{
    public string TaskId { get; set; }
}
