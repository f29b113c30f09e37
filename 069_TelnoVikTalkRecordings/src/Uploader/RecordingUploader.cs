/*
 * Handles a recording upload whose target comes from form fields rather than from the constructor.
 * AddData stores the recording key and an optional domain URL or id. Upload and Completed then
 * both resolve the domain and recording through EnsureRecording, so the fields must arrive before
 * either call. Upload sends the stream as video or as an audio zip depending on the content type,
 * and Completed reports the finished upload to the recordings service.
 */
using TelnoVik.Talk.Common.Host.FormHandling;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Services;

namespace TelnoVik.Talk.Recordings.Uploader;

public class RecordingUploader : IFileUploader
{
    public RecordingUploader(IRecordingsService recordings, IUserDomainsService domains, UserDomain defaultDomain)
    {
        _recordings = recordings;
        _domains = domains;
        _defaultDomain = defaultDomain;
    }

    public async Task Upload(string fileName, string contentType, Stream stream)
    {
        // Rejected before any lookup, since the content type alone picks the storage path below.
        if (string.IsNullOrEmpty(contentType))
            throw new ArgumentException("Recording content type must be set");

        // Domain and recording are looked up again on every call; nothing is cached between Upload
        // and Completed.
        var (domain, recording) = await EnsureRecording();

        // For example "video/mp4" goes to the video path, while any other type, such as
        // "application/zip", is treated as an audio zip.
        if (contentType.StartsWith("video/"))
            await _recordings.UploadRecordingVideo(domain, recording, stream);
        else
            await _recordings.UploadAudioZip(domain, recording, stream);
    }

    public void AddData(string key, string value)
    {
        // Unknown keys are ignored, and a repeated key overwrites the earlier value.
        switch (key)
        {
                case "recordingId":
                    _recordingId = value;
                    break;
                case "domainUrl":
                    _uploadDomainUrl = value;
                    break;
                case "domainId":
                    _uploadDomainId = value;
                    break;
        }
    }

    public async Task Completed()
    {
        // The same status check runs again here, so Completed throws unless the recording is still
        // in one of the accepted statuses.
        var (_, recording) = await EnsureRecording();
        await _recordings.UploadCompleted(recording);
    }

    private async Task<(UserDomain, ConferenceRecording)> EnsureRecording()
    {
        if (string.IsNullOrEmpty(_recordingId))
            throw new ArgumentException("Specify recordingId to upload");

        // Precedence is domain URL, then domain id, then the default domain given at construction.
        var domainToUpload = _defaultDomain;
        if (!string.IsNullOrEmpty(_uploadDomainUrl))
            domainToUpload = await _domains.FindDomain(_uploadDomainUrl, true, true);
        else if (!string.IsNullOrEmpty(_uploadDomainId))
            domainToUpload = await _domains.GetDomainById(_uploadDomainId, false, true, false);

        if (domainToUpload == null)
            throw new ArgumentException("Unable to find domain to upload recording: " + _uploadDomainUrl);

        var recording = await _recordings.GetByKey(domainToUpload.Id, _recordingId, true);

        if (recording == null)
            throw new ArgumentException("Recording with key " + _recordingId + " not found");

        // Only Recording, Waiting and Error are accepted, so a recording in Error can be uploaded
        // again.
        if (recording.UploadStatus != MediaUploadStatus.Recording &&
            recording.UploadStatus != MediaUploadStatus.Waiting &&
            recording.UploadStatus != MediaUploadStatus.Error)
        {
            throw new ArgumentException("Cannot upload video in this status");
        }

        return (domainToUpload, recording);
    }

    /// <summary>
    /// These three stay null until AddData supplies them.
    /// </summary>
    private string? _recordingId;
    private string? _uploadDomainUrl;
    private string? _uploadDomainId;
    private readonly IRecordingsService _recordings;
    private readonly IUserDomainsService _domains;
    private readonly UserDomain _defaultDomain;
}
