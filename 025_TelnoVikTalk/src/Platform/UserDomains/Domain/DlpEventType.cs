/*
 * Holds two enums. DlpEventType lists meeting events numbered 1 to 19, so 0 has no member. DlpType
 * selects the DLP system.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum DlpEventType
    {
        UserConnected = 1,
        UserDisconnected = 2,
        RoomMessageSent = 3,
        RoomPrivateMessageSent = 4,
        RecordingStarted = 5,
        RecordingStopped = 6,
        RecordingReady = 7,
        ScreenSharingStarted = 8,
        ScreenSharingStopped = 9,
        ConferenceStarted = 10,
        ConferenceFinished = 11,
        FileSent = 12,
        PrivateFileSent = 13,
        RecordingOpened = 14,
        RecordingArtifactDownloaded = 15,
        RecordingViewStarted = 16,
        TranscriptionReady = 17,
        RemoteControlStarted = 18,
        RemoteControlEnded = 19
    }

    /// <summary>
    /// NotSelected is 0, the default value. Values are explicit, and Garda (6) follows Other (5),
    /// so reordering the members would not renumber them.
    /// </summary>
    public enum DlpType
    {
        NotSelected = 0,
        InfoWatch = 1,
        SearchInform = 2,
        SolarDozor = 3,
        StaffСop = 4,
        Other = 5,
        Garda = 6
    }
}
