/*
 * Round-trips a small PNG through the files service of a host that uses the Mongo fixture and a
 * file storage rooted in a new temporary folder. Upload returns a key. GetInfo with the domain id
 * and that key must yield an Image whose width, height, name and size match the upload. Download
 * with the same key must give back the uploaded bytes.
 */
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Files;
using TelnoVik.Talk.Files.Domain;
using TelnoVik.Talk.FileStorage.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkFiles;

public class FilesTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;

    public FilesTests(MongoServerFixture mongo) => _mongo = mongo;

    [Fact]
    public async Task Uploaded_image_is_stored_and_its_meta_with_the_header_size_is_read_back()
    {
        // A new GUID in the folder name keeps runs apart. The folder is deleted recursively at the
        // end, but only when every assertion before it has passed.
        var folder = Path.Combine(Path.GetTempPath(), "talk-files-" + Guid.NewGuid().ToString("N"));
        using var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
                ["FileStorage:Host"] = folder,
                ["FileStorage:VideoContainerName"] = "talk-video",
                ["FileStorage:ImagesContainerName"] = "talk-images",
                ["FileStorage:FilesContainerName"] = "talk-files",
            }))
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration)
                                                              .AddFileStorageConfiguration(context.Configuration)
                                                              .AddSecretSettings(context.Configuration))
            .UseBackyard<FilesModule>()
            .Build();
        await host.StartAsync();
        var files = host.Services.GetRequiredService<IFilesService>();
        // Eight hex characters of a new GUID give each run a domain of its own.
        var domain = UserDomain.Create("files-" + Guid.NewGuid().ToString("N")[..8], "Files", UserDomainAuthInfo.Empty);
        // PNG signature and IHDR chunk of a 640 x 480 picture.
        byte[] png = [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 2, 0x80, 0, 0, 1, 0xE0, 8, 6, 0, 0, 0];

        var uploaded = await files.Upload(domain, FileUploadParams.Create(new MemoryStream(png), "photo.png", "image/png", "user-1"));

        // Assert.IsType requires exactly the Image type, not a derived one, and returns it typed
        // for the next assert.
        var image = Assert.IsType<Image>(await files.GetInfo(domain.Id, uploaded.Key));
        Assert.Equal((640, 480, "photo.png", png.Length), (image.Width, image.Height, image.FileName, (int)image.Size));
        var download = await files.Download(domain, uploaded.Key, new FileDownloadParams());
        // The download stream is disposed when this block ends, before the host stops.
        await using (download.Stream)
        {
            var copy = new MemoryStream();
            await download.Stream.CopyToAsync(copy);
            // Comparing the whole copied array checks both length and content against the uploaded
            // bytes.
            Assert.Equal(png, copy.ToArray());
        }
        await host.StopAsync();
        Directory.Delete(folder, true);
    }
}
