/*
 * Round-trips a 5000-byte file through the common Files storage, backed by a fresh temp folder,
 * then reads it back whole and as a byte range. The host is built but never started: the storage
 * factory is resolved straight from its services. The folder is deleted at the end.
 */
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.FileStorage;
using TelnoVik.Talk.FileStorage.Extensions;
using Xunit;

namespace Tests.TelnoVikTalkFileStorage;

public class FileStorageTests
{
    [Fact]
    public async Task File_put_through_the_common_storage_comes_back_whole_and_by_range()
    {
        var folder = Path.Combine(Path.GetTempPath(), "talk-files-" + Guid.NewGuid().ToString("N"));
        using var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["FileStorage:Host"] = folder,
                ["FileStorage:VideoContainerName"] = "talk-video",
                ["FileStorage:ImagesContainerName"] = "talk-images",
                ["FileStorage:FilesContainerName"] = "talk-files",
            }))
            .ConfigureServices((context, services) => services.AddFileStorageConfiguration(context.Configuration).AddSecretSettings(context.Configuration))
            .UseBackyard<FileStorageModule>()
            .Build();
        var storage = host.Services.GetRequiredService<IFileStorageFactory>().GetCommonStorage(FileStorageType.Files);
        // Byte values wrap around, so the content is not a plain counting pattern: for example, i
        // = 40 gives 280, which is stored as 24.
        var bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();

        var info = await storage.UploadFileAsync(new MemoryStream(bytes), "domain-1/files/report.bin", new Dictionary<string, string> { ["name"] = "report.bin" }, false);

        Assert.Equal(5000, info.Size);
        var whole = await storage.DownloadFileAsync(info.FilePath);
        await using (whole.Content)
            Assert.Equal(bytes, await ReadAll(whole.Content));
        // FileRange(1000, 1999) is inclusive at both ends, so it covers 1000 bytes and matches the
        // C# range bytes[1000..2000], whose end is exclusive. ContentRange.Length still reports
        // the whole file's 5000 bytes.
        var part = await storage.DownloadFileAsync(info.FilePath, new Backyard.Files.FileRange(1000, 1999));
        await using (part.Content)
            Assert.Equal(bytes[1000..2000], await ReadAll(part.Content));
        Assert.Equal(5000, part.ContentRange.Length);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Copies what is left of the stream into memory. The caller keeps ownership of the stream and
    /// disposes it.
    /// </summary>
    private static async Task<byte[]> ReadAll(Stream stream)
    {
        var copy = new MemoryStream();
        await stream.CopyToAsync(copy);
        return copy.ToArray();
    }
}
