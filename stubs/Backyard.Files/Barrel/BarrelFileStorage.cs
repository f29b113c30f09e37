// Stand-in for the Barrel file service's container (not served by any registry): keeps a container's files in
// a local folder, <container>/files/<path>, with their metadata and creation date in <container>/meta/<path>.json.
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using Backyard.Barrel.Client;

namespace Backyard.Files.Barrel;

internal class BarrelFileStorage : IFileStorage
{
    public BarrelFileStorage(string containerFolder)
    {
        _files = Path.Combine(containerFolder, "files");
        _meta = Path.Combine(containerFolder, "meta");
    }

    public async Task<FileInfo[]> GetFilesAsync(string folderPath)
    {
        var folder = ContentPath(folderPath);
        if (!Directory.Exists(folder))
            return Array.Empty<FileInfo>();
        var files = new List<FileInfo>();
        foreach (var file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            files.Add(await GetFileAsync(Path.GetRelativePath(_files, file).Replace('\\', '/')));
        return files.ToArray();
    }

    public async Task<FileInfo> GetFileAsync(string filePath)
    {
        var content = ContentPath(filePath);
        if (!File.Exists(content))
            return null;
        var stored = await ReadMeta(filePath);
        return new FileInfo
               {
                   FilePath = filePath,
                   Size = new System.IO.FileInfo(content).Length,
                   CreatedDate = stored?.CreatedDate ?? File.GetCreationTimeUtc(content),
                   MetaData = stored?.MetaData ?? new Dictionary<string, string>(),
                   ContentPath = content,
               };
    }

    public async Task<FileInfo> UploadFileAsync(Stream stream, string filePath, IDictionary<string, string> metaData = null, bool overwrite = false)
    {
        var content = ContentPath(filePath);
        if (!overwrite && File.Exists(content))
            throw new BarrelClientException(HttpStatusCode.Conflict, $"File {filePath} already exists");
        Directory.CreateDirectory(Path.GetDirectoryName(content)!);
        await using (var file = new FileStream(content, FileMode.Create, FileAccess.Write))
            await stream.CopyToAsync(file);
        await WriteMeta(filePath, new StoredMeta { CreatedDate = DateTime.UtcNow, MetaData = Copy(metaData) });
        return await GetFileAsync(filePath);
    }

    public async Task<FileInfo> CopyFileAsync(string srcFilePath, string dstFilePath, IDictionary<string, string> metaData)
    {
        var source = await GetExistingFile(srcFilePath);
        var destination = ContentPath(dstFilePath);
        if (File.Exists(destination))
            throw new BarrelClientException(HttpStatusCode.Conflict, $"File {dstFilePath} already exists");
        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
        File.Copy(ContentPath(srcFilePath), destination);
        await WriteMeta(dstFilePath, new StoredMeta { CreatedDate = DateTime.UtcNow, MetaData = metaData != null ? Copy(metaData) : Copy(source.MetaData) });
        return await GetFileAsync(dstFilePath);
    }

    public Task<DownloadFileResult> DownloadFileAsync(string filePath)
    {
        var content = ContentPath(filePath);
        if (!File.Exists(content))
            return Task.FromResult<DownloadFileResult>(null);
        var stream = new FileStream(content, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
        var range = stream.Length > 0 ? new ContentRangeHeaderValue(0, stream.Length - 1, stream.Length) : new ContentRangeHeaderValue(0);
        return Task.FromResult(new DownloadFileResult(stream, range));
    }

    public async Task<DownloadFileResult> DownloadFileAsync(string filePath, FileRange fileRange)
    {
        var content = ContentPath(filePath);
        if (!File.Exists(content))
            return null;
        await using var stream = new FileStream(content, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
        if (fileRange.From >= stream.Length)
            throw new BarrelClientException(HttpStatusCode.RequestedRangeNotSatisfiable, $"Range {fileRange.From}-{fileRange.To} is outside {filePath} ({stream.Length} bytes)");
        var to = Math.Min(fileRange.To ?? long.MaxValue, stream.Length - 1);
        var bytes = new byte[to - fileRange.From + 1];
        stream.Position = fileRange.From;
        await stream.ReadExactlyAsync(bytes);
        return new DownloadFileResult(new MemoryStream(bytes, writable: false), new ContentRangeHeaderValue(fileRange.From, to, stream.Length));
    }

    public Task DeleteFileAsync(string filePath, bool throwOnMissingFile)
    {
        var content = ContentPath(filePath);
        if (!File.Exists(content))
        {
            if (throwOnMissingFile)
                throw NotFound(filePath);
            return Task.CompletedTask;
        }
        File.Delete(content);
        File.Delete(MetaPath(filePath));
        return Task.CompletedTask;
    }

    public Task DeleteFileAsync(string filePath)
    {
        return DeleteFileAsync(filePath, false);
    }

    public async Task MoveToAsync(string filePath, string newPath)
    {
        await GetExistingFile(filePath);
        var destination = ContentPath(newPath);
        if (File.Exists(destination))
            throw new BarrelClientException(HttpStatusCode.Conflict, $"File {newPath} already exists");
        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
        File.Move(ContentPath(filePath), destination);
        if (File.Exists(MetaPath(filePath)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(MetaPath(newPath))!);
            File.Move(MetaPath(filePath), MetaPath(newPath), overwrite: true);
        }
    }

    private async Task<FileInfo> GetExistingFile(string filePath)
    {
        return await GetFileAsync(filePath) ?? throw NotFound(filePath);
    }

    private static BarrelClientException NotFound(string filePath)
    {
        return new BarrelClientException(HttpStatusCode.NotFound, $"File {filePath} not found");
    }

    private async Task<StoredMeta> ReadMeta(string filePath)
    {
        var meta = MetaPath(filePath);
        if (!File.Exists(meta))
            return null;
        await using var stream = File.OpenRead(meta);
        return await JsonSerializer.DeserializeAsync<StoredMeta>(stream);
    }

    private async Task WriteMeta(string filePath, StoredMeta meta)
    {
        var path = MetaPath(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        await File.WriteAllTextAsync(path, JsonSerializer.Serialize(meta));
    }

    private static Dictionary<string, string> Copy(IEnumerable<KeyValuePair<string, string>> metaData)
    {
        return metaData == null ? new Dictionary<string, string>() : new Dictionary<string, string>(metaData);
    }

    private string ContentPath(string filePath) => Path.Combine(_files, filePath.TrimStart('/'));

    private string MetaPath(string filePath) => Path.Combine(_meta, filePath.TrimStart('/') + ".json");

    private sealed class StoredMeta
    {
        public DateTime CreatedDate { get; set; }

        public Dictionary<string, string> MetaData { get; set; }
    }

    private readonly string _files;
    private readonly string _meta;
}
