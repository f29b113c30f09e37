/*
 * Runs a write, read and delete round trip through storage made by the factory that S3Module
 * registers in a Backyard host. The object key is random under tests/, so runs don't share a key.
 * A read after the delete has to throw S3Exception.
 */
using System.Text;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.S3;
using Xunit;

namespace Tests.TelnoVikTalkS3;

// Needs s3rver on loopback with the bucket "talk-test" (.ci/run starts it); TALK_TEST_S3 points elsewhere.
public class S3StorageTests
{
    private static readonly string S3Url = Environment.GetEnvironmentVariable("TALK_TEST_S3") ?? "http://127.0.0.1:4568";
    private const string Bucket = "talk-test";

    [Fact]
    public async Task Storage_from_module_puts_gets_and_deletes_an_object()
    {
        using var host = new HostBuilder().UseBackyard<S3Module>().Build();
        var storage = host.Services.GetRequiredService<IS3StorageFactory>()
                          .Create(new S3Configuration { Url = S3Url, AccessKey = "S3RVER", SecretKey = "S3RVER" });
        var key = "tests/" + Guid.NewGuid().ToString("N") + ".txt";

        // The text is non-ASCII, so the check also covers UTF-8 being kept between write and read.
        await storage.Write(new MemoryStream(Encoding.UTF8.GetBytes("запись в S3")), Bucket, key, CancellationToken.None);
        Assert.Equal("запись в S3", await storage.ReadRaw(Bucket, key, CancellationToken.None));

        await storage.Delete(Bucket, key, CancellationToken.None);
        await Assert.ThrowsAsync<S3Exception>(() => storage.ReadRaw(Bucket, key, CancellationToken.None));
    }
}
