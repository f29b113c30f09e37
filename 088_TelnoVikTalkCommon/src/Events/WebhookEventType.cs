/*
 * Event kinds are numbered from 1, so the default zero names no kind.
 */
namespace TelnoVik.Talk.Common.Events;

public enum WebhookEventType
{
    RecordingCompleted = 1,
    TranscriptionReady = 2,
    UserConnectedToRoom = 3,
    UserDisconnectedFromRoom = 4,
    ArtifactsReady = 5,
}
