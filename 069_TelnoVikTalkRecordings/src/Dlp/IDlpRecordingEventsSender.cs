/*
 * Declares asynchronous senders of recording lifecycle events: one for readiness, and start and
 * stop events for both cloud and local recordings.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Dlp;

public interface IDlpRecordingEventsSender
{
    Task SendRecordingReadyEvent(ConferenceRecording recording);

    Task SendCloudRecordingStartedEvent(string recordingKey, StartRecordingParams recordingParams);
    Task SendCloudRecordingStoppedEvent(ConferenceRecording recording);

    /// <summary>
    /// Local events take loose identifiers, a nullable hall, initiator and path, instead of a
    /// ConferenceRecording object.
    /// </summary>
    Task SendLocalRecordingStartedEvent(string domainId, string roomName, string? sessionHall, User? initiator, string? path);
    Task SendLocalRecordingStoppedEvent(string domainId, string roomName, string? sessionHall, User? initiator);
}
