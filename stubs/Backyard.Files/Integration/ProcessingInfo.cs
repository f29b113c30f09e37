// Stand-in for Backyard.Barrel.Integration (Barrel's media-processing results, not served by any registry).
// Barrel's transcoder records the state of a stored video's transcoding (or of an audio file's processing) on
// the file; here that record is JSON in the file's metadata under "transcoding-info" / "audio-processing-info",
// written by whatever processes the file. A file without the record gives null.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Backyard.Barrel.Integration;

public enum TranscodingStatus
{
    Waiting,
    Processing,
    Complete,
    Error,
}

public enum TranscodingErrorCode
{
    Unknown,
    MP4_NoVideoStream,
}

public enum AudioProcessingErrorCode
{
    Unknown,
    M4A_WithVideoStream,
}

public class ProcessingErrorDetails<TCode>
    where TCode : struct, Enum
{
    public TCode Code { get; set; }
}

public class FileTranscodingInfo
{
    public string Quality { get; set; }

    public string FilePath { get; set; }

    public TranscodingStatus Status { get; set; }

    public int Progress { get; set; }
}

public class TranscodingInfo
{
    public TranscodingStatus Status { get; set; }

    public int Progress { get; set; }

    public ProcessingErrorDetails<TranscodingErrorCode> ErrorDetails { get; set; }

    public FileTranscodingInfo[] Files { get; set; } = Array.Empty<FileTranscodingInfo>();

    public string AspectRatio { get; set; }

    public int FrameHeight { get; set; }

    public string PreviewPath { get; set; }

    public int Duration { get; set; }
}

public class AudioProcessingInfo
{
    public TranscodingStatus Status { get; set; }

    public ProcessingErrorDetails<AudioProcessingErrorCode> ErrorDetails { get; set; }

    public int DurationInSeconds { get; set; }
}

public static class FileInfoProcessingExtensions
{
    public const string TranscodingInfoKey = "transcoding-info";
    public const string AudioProcessingInfoKey = "audio-processing-info";

    public static TranscodingInfo GetTranscodingInfo(this Backyard.Files.FileInfo file) => Read<TranscodingInfo>(file, TranscodingInfoKey);

    public static AudioProcessingInfo GetAudioProcessingInfo(this Backyard.Files.FileInfo file) => Read<AudioProcessingInfo>(file, AudioProcessingInfoKey);

    private static T Read<T>(Backyard.Files.FileInfo file, string key)
        where T : class
    {
        return file.MetaData != null && file.MetaData.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json, JsonOptions) : null;
    }

    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
                                                                {
                                                                    PropertyNameCaseInsensitive = true,
                                                                    Converters = { new JsonStringEnumConverter() },
                                                                };
}
