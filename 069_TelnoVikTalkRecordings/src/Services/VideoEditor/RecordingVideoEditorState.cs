/*
 * Carries what GetState read: the editable recording, its latest and published version numbers,
 * and the latest task, if any.
 */
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Services.VideoEditor;

public class RecordingVideoEditorState
{
    public required ConferenceRecording Recording { get; init; }
    public required int LastOverallVersion { get; init; }
    public required int? PublishVersion { get; init; }
    public ConferenceRecordingTask? CurrentVersion { get; init; }
}
