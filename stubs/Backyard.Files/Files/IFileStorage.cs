// Stand-in for Backyard.Files (Backyard file storage abstractions, not served by any registry): a store of files
// addressed by path inside one container. Implemented here by Backyard.Files.Barrel's BarrelFileStorage.
namespace Backyard.Files;

public interface IFileStorage
{
    /// <summary>Files lying directly in the folder; an unknown folder gives none.</summary>
    Task<FileInfo[]> GetFilesAsync(string folderPath);

    /// <summary>Null when there is no such file.</summary>
    Task<FileInfo> GetFileAsync(string filePath);

    /// <summary>Throws BarrelClientException (409 Conflict) when the file exists and overwrite is false.</summary>
    Task<FileInfo> UploadFileAsync(Stream stream, string filePath, IDictionary<string, string> metaData = null, bool overwrite = false);

    Task<FileInfo> CopyFileAsync(string srcFilePath, string dstFilePath, IDictionary<string, string> metaData);

    /// <summary>Null when there is no such file.</summary>
    Task<DownloadFileResult> DownloadFileAsync(string filePath);

    /// <summary>Only the bytes of the range; null when there is no such file.</summary>
    Task<DownloadFileResult> DownloadFileAsync(string filePath, FileRange fileRange);

    /// <summary>A missing file is ignored unless throwOnMissingFile is set (then BarrelClientException 404).</summary>
    Task DeleteFileAsync(string filePath, bool throwOnMissingFile);

    Task DeleteFileAsync(string filePath);

    Task MoveToAsync(string filePath, string newPath);
}
