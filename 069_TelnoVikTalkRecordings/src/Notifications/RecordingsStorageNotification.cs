/*
 * Lists the fixed storage-space notifications, each with an email template and an inclusive
 * free-space band in megabytes. FindByFreeSpace returns the first entry whose band holds the
 * value, Get looks one up by reason, and IsResolved is true when free space is above the band or
 * unknown.
 */
using TelnoVik.Talk.Recordings.Events;

namespace TelnoVik.Talk.Recordings.Notifications;

public sealed record RecordingsStorageNotification
{
    public required RecordingsStorageNotificationReason Reason { get; init; }

    public required string EmailTemplateId { get; init; }

    public required string NotifiedLimitStatisticsName { get; init; }

    public required int MinFreeSpaceMb { get; init; }

    public required int MaxFreeSpaceMb { get; init; }

    public static RecordingsStorageNotification Get(RecordingsStorageNotificationReason reason)
    {
        // Throws when no entry has the reason; SingleOrDefault also throws if two entries share
        // one.
        return All.SingleOrDefault(notification => notification.Reason == reason)
               ?? throw new ArgumentOutOfRangeException(nameof(reason), reason, "Неизвестная причина уведомления о месте в хранилище записей");
    }

    public static RecordingsStorageNotification? FindByFreeSpace(int? freeSpaceMb)
    {
        return freeSpaceMb is null
                   ? null
                   : All.FirstOrDefault(notification => notification.ShouldNotify(freeSpaceMb.Value));
    }

    public bool IsResolved(int? freeSpaceMb)
    {
        // With the low-space band, 1000 MB stays unresolved and 1001 resolves; 0 is neither
        // notified nor resolved.
        return freeSpaceMb is null || freeSpaceMb > MaxFreeSpaceMb;
    }

    private bool ShouldNotify(int freeSpaceMb)
    {
        return freeSpaceMb >= MinFreeSpaceMb && freeSpaceMb <= MaxFreeSpaceMb;
    }
    private static readonly RecordingsStorageNotification LowFreeSpace =
        new()
        {
            Reason = RecordingsStorageNotificationReason.LowFreeSpace,
            EmailTemplateId = "talk-recordings-low-storage-space",
            NotifiedLimitStatisticsName = "recordingsLowSpaceNotifiedLimitGb",
            MinFreeSpaceMb = 1,
            MaxFreeSpaceMb = 1000, // 1 ГБ
        };

    /// <summary>
    /// Declared after the entries it lists, since static initializers run in textual order and an
    /// earlier place would capture null.
    /// </summary>
    public static IReadOnlyCollection<RecordingsStorageNotification> All { get; } = [LowFreeSpace];
}
