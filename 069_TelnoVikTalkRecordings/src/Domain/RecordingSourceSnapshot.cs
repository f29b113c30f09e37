/*
 * Captures a recording's media files and metadata at one moment, copied either from a
 * ConferenceRecording or from explicit values, and serves as a task's Result. CollectFilePaths
 * then gathers the file paths it references into a set supplied by the caller.
 */
using TelnoVik.Talk.Common.Data.Media;

namespace TelnoVik.Talk.Recordings.Domain;

public class RecordingSourceSnapshot
{
    public string? FilePath { get; private set; }

    public string? AudioFilePath { get; private set; }

    public long AudioFileLength { get; private set; }

    public bool AudioEmpty { get; private set; }

    public int Duration { get; private set; }

    public MediaSize? FrameSize { get; private set; }

    public VideoMediaQuality[] Qualities { get; private set; } = Array.Empty<VideoMediaQuality>();

    public ImageMediaInfo? PreviewImage { get; private set; }

    /// <summary>
    /// Qualities is copied into a new array, and a null one becomes empty; other reference values
    /// such as PreviewImage are shared.
    /// </summary>
    public static RecordingSourceSnapshot CreateFromRecording(ConferenceRecording recording)
    {
        ArgumentNullException.ThrowIfNull(recording);
        return new RecordingSourceSnapshot
            {
                FilePath = recording.FilePath,
                AudioFilePath = recording.AudioFilePath,
                AudioFileLength = recording.AudioFileLength,
                AudioEmpty = recording.AudioEmpty,
                Duration = recording.Duration,
                FrameSize = recording.FrameSize,
                Qualities = recording.Qualities?.ToArray() ?? Array.Empty<VideoMediaQuality>(),
                PreviewImage = recording.PreviewImage,
            };
    }

    /// <summary>
    /// Nothing is validated here; only a null qualities argument is replaced by an empty array.
    /// </summary>
    public static RecordingSourceSnapshot Create(
        string? filePath,
        string? audioFilePath,
        long audioFileLength,
        bool audioEmpty,
        int duration,
        MediaSize? frameSize = null,
        VideoMediaQuality[]? qualities = null,
        ImageMediaInfo? previewImage = null)
    {
        return new RecordingSourceSnapshot
            {
                FilePath = filePath,
                AudioFilePath = audioFilePath,
                AudioFileLength = audioFileLength,
                AudioEmpty = audioEmpty,
                Duration = duration,
                FrameSize = frameSize,
                Qualities = qualities ?? Array.Empty<VideoMediaQuality>(),
                PreviewImage = previewImage,
            };
    }

    /// <summary>
    /// Adds the main file, the preview image and each quality file when the path is non-empty.
    /// Because the target is a set, a path shared between snapshots is kept once. A null set
    /// throws.
    /// </summary>
    public void CollectFilePaths(ISet<string> paths)
    {
        if (!string.IsNullOrEmpty(FilePath))
            paths.Add(FilePath);

        if (!string.IsNullOrEmpty(PreviewImage?.FilePath))
            paths.Add(PreviewImage.FilePath);

        foreach (var quality in Qualities)
        {
            if (!string.IsNullOrEmpty(quality.FilePath))
                paths.Add(quality.FilePath);
        }
    }
}
