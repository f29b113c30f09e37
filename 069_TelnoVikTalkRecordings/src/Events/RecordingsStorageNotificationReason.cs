/*
 * Reasons for a storage notification; low free space is the only member.
 */
namespace TelnoVik.Talk.Recordings.Events;

public enum RecordingsStorageNotificationReason
{
    LowFreeSpace,
}
