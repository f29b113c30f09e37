// Stand-in for Backyard.Files.FileInfo (not served by any registry): what the storage knows of a stored file.
namespace Backyard.Files;

public class FileInfo
{
    public string FilePath { get; init; }

    public long Size { get; init; }

    public DateTime CreatedDate { get; init; }

    public IReadOnlyDictionary<string, string> MetaData { get; init; } = new Dictionary<string, string>();

    /// <summary>Where the stand-in keeps the file's bytes (read by GetImageResolution).</summary>
    internal string ContentPath { get; init; }
}
