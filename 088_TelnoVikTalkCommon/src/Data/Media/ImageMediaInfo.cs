/*
 * Holds an image's file path and size; the public constructor and CreateDefault give an empty path
 * and a new MediaSize, while Create sets both.
 */
namespace TelnoVik.Talk.Common.Data.Media;

public class ImageMediaInfo
{
    public ImageMediaInfo()
    {
    }

    private ImageMediaInfo(string filePath, MediaSize size)
    {
        FilePath = filePath;
        Size = size;
    }

    public string FilePath { get; set; } = string.Empty;
    public MediaSize Size { get; set; } = new MediaSize();

    public static ImageMediaInfo Create(string filePath, MediaSize size) => new(filePath, size);

    public static ImageMediaInfo CreateDefault() => new();
}
