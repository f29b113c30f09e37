/*
 * Defines a single string constant naming the low-storage-space notification template.
 */
namespace TelnoVik.Talk.Recordings.Constants;

public static class RecordingsEmailTemplates
{
    public const string LowStorageSpaceNotificationTemplateId = "talk-recordings-low-storage-space";
}
