/*
 * Kinds of resource. Topic is pinned to 7, which leaves 6 unused, so ExternalRecording is 8 and
 * MessengerRoom is 9.
 */
namespace TelnoVik.Talk.Resources;

public enum ResourceType
{
    None,
    Whiteboard,
    Note,
    Presentation,
    Recording,
    ConferenceHistory,
    Topic = 7,
    ExternalRecording,
    MessengerRoom,
}
