/*
 * Frozen copy of an edit task's output, which ConferenceRecording keeps as its
 * EditedRecordingVersion.
 */
using TelnoVik.Talk.Common.Data.Media;

namespace TelnoVik.Talk.Recordings.Domain;

public class EditedRecordingVersion
{
    public int Version { get; private set; }

    public int? Duration { get; private set; }

    public VideoMediaQuality[] Qualities { get; private set; } = Array.Empty<VideoMediaQuality>();

    public string FilePath { get; private set; } = string.Empty;

    public long? StorageSize { get; private set; }

    public ImageMediaInfo? PreviewImage { get; private set; }

    /// <summary>
    /// Needs a task whose Result has a non-empty file path. StorageSize is the size of the largest
    /// quality, with a missing size counted as 0: sizes 100, null and 300 give 300, and no
    /// qualities give null.
    /// </summary>
    public static EditedRecordingVersion Create(ConferenceRecordingTask task)
    {
        ArgumentNullException.ThrowIfNull(task);

        if (task.Result == null)
            throw new InvalidOperationException("Edited version has no result");

        if (string.IsNullOrEmpty(task.Result.FilePath))
            throw new InvalidOperationException("Edited version has no file path");

        var qualities = task.Result.Qualities?.ToArray() ?? Array.Empty<VideoMediaQuality>();

        return new EditedRecordingVersion
            {
                Version = task.Version,
                Duration = task.Result.Duration,
                Qualities = qualities,
                StorageSize = qualities.MaxBy(x => x.Size ?? 0)?.Size,
                PreviewImage = task.Result.PreviewImage,
                FilePath = task.Result.FilePath,
            };
    }
}
