/*
 * Sends every uploaded stream to the recordings service as an audio zip for the domain and
 * recording fixed at construction. File name and content type are ignored, form data is discarded,
 * and finishing the upload makes no further service call.
 */
using TelnoVik.Talk.Common.Host.FormHandling;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Services;

namespace TelnoVik.Talk.Recordings.Uploader;

public class RecordingAudioUploader : IFileUploader
{
    private readonly IRecordingsService _recordingsService;
    private readonly ConferenceRecording _recording;
    private readonly UserDomain _uploadDomain;

    public RecordingAudioUploader(IRecordingsService recordingsService, UserDomain uploadDomain, ConferenceRecording recording)
    {
        _recordingsService = recordingsService;
        _uploadDomain = uploadDomain;
        _recording = recording;
    }

    /// <summary>
    /// Each call forwards the whole stream to UploadAudioZip; nothing here checks the recording's
    /// upload status first.
    /// </summary>
    public async Task Upload(string fileName, string contentType, Stream stream)
    {
        await _recordingsService.UploadAudioZip(_uploadDomain, _recording, stream);
    }

    public void AddData(string key, string value)
    {
    }

    /// <summary>
    /// Unlike the video uploader, nothing is marked complete after the upload.
    /// </summary>
    public Task Completed() => Task.CompletedTask;
}
