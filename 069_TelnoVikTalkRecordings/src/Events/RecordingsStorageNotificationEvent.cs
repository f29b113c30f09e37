/*
 * Mutable event payload pairing a required domain id with a notification reason.
 */
namespace TelnoVik.Talk.Recordings.Events;

public class RecordingsStorageNotificationEvent
{
    public required string DomainId { get; set; }
    public RecordingsStorageNotificationReason Reason { get; set; }
}
