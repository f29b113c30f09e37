/*
 * Streams an uploaded file to the recordings service as video for the domain and recording fixed
 * at construction. It marks the recording complete as soon as that upload returns. Form data is
 * ignored, and Completed is a no-op because completion already happened inside Upload.
 */
using TelnoVik.Talk.Common.Host.FormHandling;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Services;

namespace TelnoVik.Talk.Recordings.Uploader;

public class RecordingVideoUploader : IFileUploader
{
    private readonly IRecordingsService _recordingsService;
    private readonly ConferenceRecording _recording;
    private readonly UserDomain _uploadDomain;

    public RecordingVideoUploader(IRecordingsService recordingsService, UserDomain uploadDomain, ConferenceRecording recording)
    {
        _recordingsService = recordingsService;
        _uploadDomain = uploadDomain;
        _recording = recording;
    }

    public async Task Upload(string fileName, string contentType, Stream stream)
    {
        await _recordingsService.UploadRecordingVideo(_uploadDomain, _recording, stream);
        // Runs only after the video upload has finished without throwing; every call to Upload
        // triggers it once.
        await _recordingsService.UploadCompleted(_recording);
    }

    public void AddData(string key, string value)
    {
    }

    public Task Completed() => Task.CompletedTask;
}
