/*
 * Holds a kiosk's check-in options as nullable values set through Create, next to static lists of
 * permitted wait times in milliseconds.
 */
namespace TelnoVik.Talk.Kiosk.Domain;

public class KioskCheckInSettings
{
    /// <summary>
    /// Create does not apply this value: an omitted skip limit is stored as null.
    /// </summary>
    public const int DefaultRecurrenceEventsSkipLimit = 3;

    /// <summary>
    /// Wait windows after an event starts, from 5 to 30 minutes in 5-minute steps, stored as
    /// milliseconds, so 5 minutes is 300000. Create stores whatever wait it is given without
    /// consulting this list.
    /// </summary>
    public static readonly double[] AllowedWaitAfterEventStartValues =
    [
        TimeSpan.FromMinutes(5).TotalMilliseconds,
        TimeSpan.FromMinutes(10).TotalMilliseconds,
        TimeSpan.FromMinutes(15).TotalMilliseconds,
        TimeSpan.FromMinutes(20).TotalMilliseconds,
        TimeSpan.FromMinutes(25).TotalMilliseconds,
        TimeSpan.FromMinutes(30).TotalMilliseconds
    ];

    /// <summary>
    /// Wait windows before an event starts: 0, 3 and 5 minutes, which is 0, 180000 and 300000
    /// milliseconds.
    /// </summary>
    public static readonly double[] AllowedWaitBeforeEventStartValues =
    [
        TimeSpan.FromMinutes(0).TotalMilliseconds,
        TimeSpan.FromMinutes(3).TotalMilliseconds,
        TimeSpan.FromMinutes(5).TotalMilliseconds
    ];

    /// <summary>
    /// Unlike the other options, recurrenceEventRemoveEnabled defaults to false rather than null,
    /// so omitting it stores false.
    /// </summary>
    public static KioskCheckInSettings Create(bool? isEnabled = null, bool? isSoundAlertEnabled = null, double? waitAfterEventStart = null, double? waitBeforeEventStart = null, bool? recurrenceEventRemoveEnabled = false,
                                              int? recurrenceEventsSkipLimit = null, bool? isCheckOutEnabled = null)
    {
        return new KioskCheckInSettings
            {
                IsEnabled = isEnabled,
                IsSoundAlertEnabled = isSoundAlertEnabled,
                WaitAfterEventStart = waitAfterEventStart,
                WaitBeforeEventStart = waitBeforeEventStart,
                RecurrenceEventRemoveEnabled = recurrenceEventRemoveEnabled,
                RecurrenceEventsSkipLimit = recurrenceEventsSkipLimit,
                IsCheckOutEnabled = isCheckOutEnabled
            };
    }

    internal KioskCheckInSettings()
    {
    }

    public bool? IsEnabled { get; private set; }
    public bool? IsSoundAlertEnabled { get; private set; }
    public double? WaitAfterEventStart { get; private set; }
    public double? WaitBeforeEventStart { get; private set; }
    public bool? RecurrenceEventRemoveEnabled { get; private set; }
    public int? RecurrenceEventsSkipLimit { get; private set; }
    public bool? IsCheckOutEnabled { get; private set; }
}
