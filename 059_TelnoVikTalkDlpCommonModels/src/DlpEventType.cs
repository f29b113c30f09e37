namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// The kind of a DLP event, fixed by each event type. Values follow the domain settings enum
/// (TelnoVik.Talk.Platform.UserDomains.Domain.DlpEventType) where the kinds are the same.
/// </summary>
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
    ConferenceEnded = 11,
    RoomFileSent = 12,
    RoomPrivateFileSent = 13,
    RecordingOpened = 14,
}
