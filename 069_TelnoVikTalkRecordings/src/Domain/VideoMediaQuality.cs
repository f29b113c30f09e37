/*
 * Describes one quality variant of a video's media: its name, file path, media size, upload status
 * and progress, fixed at creation through the Create factory. Only Size stays mutable, through
 * SetSize or its public setter, and it is null until set.
 */
using TelnoVik.Talk.Common.Data.Media;

namespace TelnoVik.Talk.Recordings.Domain;

public class VideoMediaQuality
{
    public static VideoMediaQuality Create(string name, string filePath, MediaSize mediaSize, MediaUploadStatus status, int progress)
    {
        return new VideoMediaQuality(name, filePath, mediaSize, status, progress);
    }

    private VideoMediaQuality(string name, string filePath, MediaSize mediaSize, MediaUploadStatus status, int progress)
    {
        FilePath = filePath;
        MediaSize = mediaSize;
        Status = status;
        Progress = progress;
        Name = name;
    }

    public string Name { get; private set; }
    public string FilePath { get; private set; }
    public MediaSize MediaSize { get; private set; }
    public MediaUploadStatus Status { get; private set; }
    public int Progress { get; private set; }
    public long? Size { get; set; }

    public void SetSize(long size)
    {
        Size = size;
    }
}
