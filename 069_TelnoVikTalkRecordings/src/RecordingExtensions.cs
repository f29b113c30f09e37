using System;
using System.Linq;
using System.Text.RegularExpressions;
using Backyard.Barrel.Integration;

using TelnoVik.Talk.Common.Data.Media;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings;

public static class RecordingExtensions
{
    /// <summary>
    /// Derives the frame width from the height and a "W:H" ratio using integer arithmetic, e.g.
    /// height 720 with "16:9" gives 16*720/9 = 1280. An unparsable part counts as 0, and a ratio
    /// height of 0 yields width 0 instead of dividing by zero. The string needs at least one colon,
    /// or reading the second part throws.
    /// </summary>
    internal static MediaSize GetMediaSize(int frameHeight, string aspectRatio)
    {
        var aspectRatioArray = aspectRatio.Split(':');

        if (!int.TryParse(aspectRatioArray[0], out var width))
            width = 0;
        if (!int.TryParse(aspectRatioArray[1], out var height))
            height = 0;

        return MediaSize.Create(height == 0 ? 0 : width * frameHeight / height, frameHeight);
    }

    public static VideoMediaQuality LowestQuality(this ConferenceRecording recording)
    {
        // Sorts by Size ascending and takes the first, so First throws when the recording has no
        // qualities.
        return recording.Qualities.OrderBy(x => x.Size).First();
    }

    public static long CalcStorageSize(this ConferenceRecording recording)
    {
        return recording.Qualities.CalcStorageSize();
    }

    public static bool IsExternalVideo(this ConferenceRecording recording)
        => recording.IsExternal() && recording.ContentType == ConferenceRecordingContentType.Video;

    public static bool IsExternalAudio(this ConferenceRecording recording)
        => recording.IsExternal() && recording.ContentType == ConferenceRecordingContentType.Audio;

    public static bool IsCompleteStatus(this TranscodingInfo transcodingInfo)
        => transcodingInfo.Status == TranscodingStatus.Complete;

    /// <summary>
    /// The &amp;&amp; ensures ErrorDetails is only read once the status is Error.
    /// </summary>
    public static bool IsNoVideoStreamError(this TranscodingInfo transcodingInfo)
        => transcodingInfo.Status == TranscodingStatus.Error &&
           transcodingInfo.ErrorDetails.Code == TranscodingErrorCode.MP4_NoVideoStream;

    public static bool IsCompleteStatus(this AudioProcessingInfo audioProcessingInfo)
        => audioProcessingInfo.Status == TranscodingStatus.Complete;

    public static bool IsNonStaticVideoStreamError(this AudioProcessingInfo audioProcessingInfo)
        => audioProcessingInfo.Status == TranscodingStatus.Error &&
           audioProcessingInfo.ErrorDetails.Code == AudioProcessingErrorCode.M4A_WithVideoStream;

    /// <summary>
    /// Maps each transcoding status one to one; any other value throws ArgumentOutOfRangeException.
    /// </summary>
    public static MediaUploadStatus ToDomainStatus(this TranscodingStatus status)
        => status switch
        {
            TranscodingStatus.Waiting => MediaUploadStatus.Waiting,
            TranscodingStatus.Processing => MediaUploadStatus.Processing,
            TranscodingStatus.Complete => MediaUploadStatus.Complete,
            TranscodingStatus.Error => MediaUploadStatus.Error,
            _ => throw new ArgumentOutOfRangeException(nameof(status), status, null),
        };

    /// <summary>
    /// The result is the Size of the single largest quality, not a sum. A missing Size counts as 0,
    /// and a null or empty array gives 0 through the null-conditional chain.
    /// </summary>
    public static long CalcStorageSize(this VideoMediaQuality[] qualities)
    {
        return qualities?.MaxBy(x => x.Size.GetValueOrDefault())?.Size ?? 0;
    }

    internal static VideoMediaQuality[] ToVideoQualities(this FileTranscodingInfo[] files, string aspectRatio)
        => files.Select(f => f.ToQualityVideoMedia(aspectRatio))
                .ToArray();

    private static VideoMediaQuality ToQualityVideoMedia(this FileTranscodingInfo fileInfo, string aspectRatio)
    {
        // Every non-digit is removed from the quality label, so "720p" parses as 720. A label with
        // no digits gives 0, which also makes the derived width 0.
        var regex = new Regex("[^0-9]");
        if (!int.TryParse(regex.Replace(fileInfo.Quality, string.Empty), out var frameHeight))
            frameHeight = 0;
        return VideoMediaQuality.Create(
            fileInfo.Quality,
            fileInfo.FilePath,
            GetMediaSize(frameHeight, aspectRatio),
            fileInfo.Status.ToDomainStatus(),
            fileInfo.Progress);
    }
}
