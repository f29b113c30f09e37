/*
 * Serves files under a directory root, keeping each existing file of at most 10,000,000 bytes in
 * memory after its first lookup and handing out in-memory copies instead of disk reads.
 * GetFileInfo fills the cache on a miss and registers a change callback for that path. FileChange
 * runs on each change, re-reads the file in the background, registers a fresh watch and replaces
 * or drops the entry. Directory listings and Watch go straight to the underlying
 * PhysicalFileProvider. Dispose releases every collected watcher registration and then the
 * physical provider.
 */
using System.Collections.Concurrent;

using Backyard.Extentions;

using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;

namespace TelnoVik.Talk.Common.Host;

public class CachedPhysicalFileProvider : IFileProvider, IDisposable
{
    /// <summary>
    /// The limit is in decimal megabytes: 10 * 1000 * 1000 = 10,000,000 bytes. Larger files are
    /// never cached and are returned as the physical file info.
    /// </summary>
    private const int MaxFileSizeMb = 10;

    /// <summary>
    /// An immutable snapshot of a file taken at read time. PhysicalPath is null because the content
    /// exists only in memory.
    /// </summary>
    private class CachedFile : IFileInfo
    {
        public CachedFile(string name, long length, DateTimeOffset lastModified, byte[] fileBytes)
        {
            Exists = true;
            IsDirectory = false;
            LastModified = lastModified;
            Length = length;
            Name = name;

            _fileBytes = fileBytes;
        }

        public Stream CreateReadStream()
        {
            // Each call wraps the same array in a new stream, so concurrent readers get
            // independent positions over one copy of the bytes.
            return new MemoryStream(_fileBytes);
        }

        public bool Exists { get; }
        public bool IsDirectory { get; }
        public DateTimeOffset LastModified { get; }
        public long Length { get; }
        public string Name { get; }
        public string PhysicalPath => null;

        private readonly byte[] _fileBytes;
    }

    public CachedPhysicalFileProvider(string root)
    {
        _physicalFileProvider = new PhysicalFileProvider(root);
    }

    /// <summary>
    /// The state object is the sub-path given when the callback was registered, so any other value
    /// is ignored. The re-read runs on the thread pool rather than on the thread that raised the
    /// change.
    /// </summary>
    private void FileChange(object obj)
    {
        if (obj is not string subPath)
            return;
        Task.Run(async () =>
        {
            var file = _physicalFileProvider.GetFileInfo(subPath);
            // A file that was deleted, became a directory or grew past the limit is evicted and no
            // new watch is registered, so the next GetFileInfo goes back to disk.
            if (!file.Exists || file.IsDirectory || file.Length > MaxFileSizeMb * 1000 * 1000)
            {
                _fileCacheProvider.TryRemove(subPath, out _);
                return;
            }

            // A change token fires only once, so a new one is watched for the next change.
            _disposableWatchers.Add(_physicalFileProvider.Watch(subPath).RegisterChangeCallback(FileChange, subPath));

            var fileBytes = await ReadBytes(file.CreateReadStream());

            var cache = new CachedFile(file.Name, file.Length, file.LastModified, fileBytes);
            // Overwrites any existing entry, unlike the GetOrAdd in GetFileInfo, so readers see
            // the new snapshot from now on.
            _fileCacheProvider[subPath] = cache;
        });
    }

    public IDirectoryContents GetDirectoryContents(string subpath)
    {
        return _physicalFileProvider.GetDirectoryContents(subpath);
    }

    public IFileInfo GetFileInfo(string subpath)
    {
        // On a cache hit the stored snapshot is returned without touching the disk.
        if (_fileCacheProvider.TryGetValue(subpath, out var existingFile))
            return existingFile;
        var file = _physicalFileProvider.GetFileInfo(subpath);

        if (!file.Exists || file.IsDirectory || file.Length > MaxFileSizeMb * 1000 * 1000)
            return file;

        // Under concurrent misses on one path, ConcurrentDictionary may run this factory more than
        // once, but only one result is stored and returned to all callers.
        file = _fileCacheProvider.GetOrAdd(subpath, key =>
        {
            var watcher = _physicalFileProvider.Watch(key).RegisterChangeCallback(FileChange, key);
            _disposableWatchers.Add(watcher);

            // Blocks on the async read because the factory must be synchronous. It reads from the
            // file info fetched just above.
            var fileBytes = ReadBytes(file.CreateReadStream()).Result;

            return new CachedFile(file.Name, file.Length, file.LastModified, fileBytes);
        });

        return file;
    }

    /// <summary>
    /// Closes the source stream whether or not the read succeeds.
    /// </summary>
    private static async Task<byte[]> ReadBytes(Stream originalStream)
    {
        try
        {
            return await originalStream.ReadAllBytesAsync();
        }
        finally
        {
            originalStream.Close();
        }
    }

    public IChangeToken Watch(string filter)
    {
        return _physicalFileProvider.Watch(filter);
    }

    public void Dispose()
    {
        foreach (var d in _disposableWatchers)
            d.Dispose();
        _physicalFileProvider.Dispose();
    }

    private readonly PhysicalFileProvider _physicalFileProvider;

    private readonly ConcurrentDictionary<string, IFileInfo> _fileCacheProvider = new ConcurrentDictionary<string, IFileInfo>();
    private readonly ConcurrentBag<IDisposable> _disposableWatchers = [];
}
