/*
 * Contract for reading, writing, listing, copying, moving and deleting objects in S3 buckets by
 * bucket name and key; S3Storage implements it and S3StorageFactory hands out instances.
 */
using Amazon.S3.Model;

namespace TelnoVik.Talk.S3;

public interface IS3Storage
{
    IAsyncEnumerable<S3Object> List(string bucketName, string prefix, CancellationToken token);
    Task<T> ReadJson<T>(string bucketName, string key, CancellationToken token);
    Task<string> ReadRaw(string bucketName, string key, CancellationToken token);
    Task<Stream> Read(string bucketName, string key, CancellationToken token);
    Task WriteJson<T>(T obj, string bucketName, string key, CancellationToken token);
    Task Delete(string bucketName, string key, CancellationToken token);
    Task Write(Stream body, string bucketName, string key, CancellationToken token);
    /// <summary>
    /// Unlike Write, the implementation first buffers the whole body to a temporary file and then
    /// uploads from that file.
    /// </summary>
    Task WriteStreaming(Stream body, string bucketName, string key, CancellationToken token);
    Task Copy(string sourceBucketName, string sourceKey, string destinationBucketName, string destinationKey, CancellationToken token);
    Task Move(string sourceBucketName, string sourceKey, string destinationBucketName, string destinationKey, CancellationToken token);
    /// <summary>
    /// Yields null when the key does not exist, rather than throwing.
    /// </summary>
    Task<long?> GetObjectSize(string bucketName, string key, CancellationToken token = default);
}
