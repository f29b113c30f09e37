/*
 * Wraps the AWS S3 client and its TransferUtility behind IS3Storage for one endpoint and
 * credential pair. Listing, deletion, copying and size lookups go through the low-level client and
 * check the returned HTTP status. Uploads and downloads go through TransferUtility. SDK errors and
 * unexpected statuses surface as S3Exception, except that GetObjectSize maps a missing key to
 * null. Move is built from Copy followed by Delete.
 */
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.Json;

using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;

namespace TelnoVik.Talk.S3;

public class S3Storage : IS3Storage, IDisposable
{
    public S3Storage(S3Configuration configuration)
    {
        var accessKey = configuration.AccessKey;
        var secretKey = configuration.SecretKey;

        // Path-style addressing puts the bucket in the URL path instead of the host name.
        // Checksums are computed and validated only when an operation requires them.
        var s3Config = new AmazonS3Config
        {
            ServiceURL = configuration.Url,
            ForcePathStyle = true,
            RequestChecksumCalculation = RequestChecksumCalculation.WHEN_REQUIRED,
            ResponseChecksumValidation = ResponseChecksumValidation.WHEN_REQUIRED,
        };
        _client = new AmazonS3Client(accessKey, secretKey, s3Config);

        _transferUtility = new TransferUtility(_client);
    }

    /// <summary>
    /// Pages through the bucket 100 keys at a time, yielding each object lazily. For example, 250
    /// matching objects take three requests returning 100, 100 and 50.
    /// </summary>
    public async IAsyncEnumerable<S3Object> List(string bucketName, string prefix, [EnumeratorCancellation] CancellationToken token)
    {
        var request = new ListObjectsV2Request
        {
            BucketName = bucketName,
            Prefix = prefix,
            MaxKeys = 100
        };

        while (true)
        {
            // Checked before each page so that cancellation between pages stops the loop even when
            // no request is in flight.
            token.ThrowIfCancellationRequested();
            var response = await _client.ListObjectsV2Async(request, token);
            if (response.HttpStatusCode != HttpStatusCode.OK)
                throw new S3Exception($"Неожиданный StatusCode при чтении списка объектов: {response.HttpStatusCode}");

            // A page with no object list ends the enumeration rather than failing.
            if (response.S3Objects == null)
                yield break;

            foreach (var s3Object in response.S3Objects)
                yield return s3Object;

            // Setting the token on the same request object makes the next loop pass fetch the
            // following page.
            request.ContinuationToken = response.NextContinuationToken;
            if (response.IsTruncated != true)
                yield break;
        }
    }

    /// <summary>
    /// Deserializes directly from the download stream, which is disposed once parsing ends.
    /// </summary>
    public async Task<T> ReadJson<T>(string bucketName, string key, CancellationToken token)
    {
        await using var stream = await GetObjectInternal(bucketName, key, token);
        var obj = JsonSerializer.Deserialize<T>(stream);
        // A stored JSON literal null deserializes to null, and that is reported as an error
        // instead of being returned.
        if (obj is null)
            throw new JsonException("Не удалось десериализовать объект");
        return obj;
    }

    public async Task<string> ReadRaw(string bucketName, string key, CancellationToken token)
    {
        await using var stream = await GetObjectInternal(bucketName, key, token);
        using var sw = new StreamReader(stream);
        return await sw.ReadToEndAsync(token);
    }

    /// <summary>
    /// The caller owns the returned stream and must dispose it.
    /// </summary>
    public async Task<Stream> Read(string bucketName, string key, CancellationToken token)
    {
        return await GetObjectInternal(bucketName, key, token);
    }

    public async Task WriteJson<T>(T obj, string bucketName, string key, CancellationToken token)
    {
        // The whole object is serialized into memory before upload, so its size is bounded by
        // available memory.
        var bytes = JsonSerializer.SerializeToUtf8Bytes(obj);
        await using var stream = new MemoryStream(bytes);
        await WriteInternal(stream, bucketName, key, token);
    }

    public async Task Delete(string bucketName, string key, CancellationToken token)
    {
        var deleteObjectRequest = new DeleteObjectRequest
        {
            BucketName = bucketName,
            Key = key,
        };
        var response = await _client.DeleteObjectAsync(deleteObjectRequest, token);
        // Only 204 No Content counts as success; any other status throws.
        if (response.HttpStatusCode != HttpStatusCode.NoContent)
            throw new S3Exception($"Неожиданный StatusCode при удалении объекта: {response.HttpStatusCode}");
    }

    public Task Write(Stream body, string bucketName, string key, CancellationToken token)
    {
        return WriteInternal(body, bucketName, key, token);
    }

    public async Task Copy(string sourceBucketName, string sourceKey, string destinationBucketName, string destinationKey, CancellationToken token)
    {
        var request = new CopyObjectRequest
        {
            SourceBucket = sourceBucketName,
            SourceKey = sourceKey,
            DestinationBucket = destinationBucketName,
            DestinationKey = destinationKey,
        };
        var response = await _client.CopyObjectAsync(request, token);
        // Only 200 OK counts as success.
        if (response.HttpStatusCode != HttpStatusCode.OK)
            throw new S3Exception($"Неожиданный StatusCode при копировании объекта: {response.HttpStatusCode}");
    }

    public async Task Move(string sourceBucketName, string sourceKey, string destinationBucketName, string destinationKey, CancellationToken token)
    {
        // The order matters: if the copy throws, the source is left untouched. If the delete then
        // fails, the object exists at both keys.
        await Copy(sourceBucketName, sourceKey, destinationBucketName, destinationKey, token);
        await Delete(sourceBucketName, sourceKey, token);
    }

    public async Task<long?> GetObjectSize(string bucketName, string key, CancellationToken token = default)
    {
        // Requests only the size attribute.
        var request = new GetObjectAttributesRequest
        {
            BucketName = bucketName,
            Key = key,
            ObjectAttributes = new List<ObjectAttributes>(1)
            {
                ObjectAttributes.ObjectSize
            }
        };
        try
        {
            var response = await _client.GetObjectAttributesAsync(request, token);
            if (response.HttpStatusCode != HttpStatusCode.OK)
                throw new S3Exception($"Неожиданный StatusCode при получении атрибутов объекта: {response.HttpStatusCode}, key: {key}");
            // A successful response without a size is treated as an error, not as null.
            return response.ObjectSize ?? throw new S3Exception($"Ошибка при определении размера объекта: {response.HttpStatusCode}, key: {key}");
        }
        catch (NoSuchKeyException)
        {
            return null;
        }
    }

    /// <summary>
    /// Shared upload path for Write and WriteJson. The new exception keeps the status, error code
    /// and message in its text.
    /// </summary>
    private async Task WriteInternal(Stream body, string bucketName, string key, CancellationToken token)
    {
        try
        {
            await _transferUtility.UploadAsync(body, bucketName, key, token);
        }
        catch (AmazonS3Exception e)
        {
            throw new S3Exception($"Ошибка загрузки объекта: {e.StatusCode} {e.ErrorCode} {e.Message}");
        }
    }

    public async Task WriteStreaming(Stream body, string bucketName, string key, CancellationToken token)
    {
        // GetTempFileName creates an empty file, which is overwritten below.
        var tempPath = Path.GetTempFileName();
        try
        {
            // The file stream is closed before the upload so that its contents are flushed and the
            // exclusive FileShare.None lock is released. It uses a 1 MiB buffer.
            await using (var tempWrite = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None, 1024 * 1024, useAsync: true))
            {
                await body.CopyToAsync(tempWrite, token);
            }

            // Uploading by path lets TransferUtility work from a file of known length instead of
            // the caller's stream.
            await _transferUtility.UploadAsync(tempPath, bucketName, key, token);
        }
        catch (AmazonS3Exception e)
        {
            throw new S3Exception($"Ошибка загрузки объекта: {e.StatusCode} {e.ErrorCode} {e.Message}");
        }
        finally
        {
            // Runs on success, failure and cancellation alike.
            File.Delete(tempPath);
        }
    }

    /// <summary>
    /// Shared download path for Read, ReadRaw and ReadJson. The SDK exception is kept as the inner
    /// exception.
    /// </summary>
    private async Task<Stream> GetObjectInternal(string bucketName, string key, CancellationToken token)
    {
        try
        {
            return await _transferUtility.OpenStreamAsync(bucketName, key, token);
        }
        catch (AmazonS3Exception e)
        {
            throw new S3Exception($"Ошибка при чтении объекта: ErrorCode={e.ErrorCode}, StatusCode={e.StatusCode}, RequestId={e.RequestId}, Message={e.Message}", e);
        }
    }

    /// <summary>
    /// Disposes the TransferUtility created in the constructor.
    /// </summary>
    public void Dispose()
    {
        _transferUtility.Dispose();
    }

    /// <summary>
    /// Used for listing, deletion, copying and attribute requests.
    /// </summary>
    private readonly AmazonS3Client _client;
    /// <summary>
    /// Used for uploads and for opening download streams.
    /// </summary>
    private readonly TransferUtility _transferUtility;
}
