/*
 * Writes each uploaded stream as an object in one bucket, keyed under a fixed path prefix. File
 * names that could point outside that prefix are rejected before anything is written. Form data
 * and completion are ignored.
 */
using TelnoVik.Talk.Common.Host.FormHandling;
using TelnoVik.Talk.S3;

namespace TelnoVik.Talk.Recordings.Uploader;

public class S3RecordingUploader : IFileUploader
{
    public S3RecordingUploader(IS3Storage storage, string bucketName, string basePathSuffix)
    {
        _storage = storage;
        _bucketName = bucketName;
        _basePathSuffix = basePathSuffix;
    }

    public async Task Upload(string fileName, string contentType, Stream stream)
    {
        if (!IsRelativeObjectName(fileName))
            throw new ArgumentException("Invalid recording file name: " + fileName);

        // With prefix "rec/42" and file name "audio/a.ogg", the object key becomes
        // "rec/42/audio/a.ogg".
        await _storage.WriteStreaming(stream, _bucketName, string.Join("/", _basePathSuffix, fileName), CancellationToken.None);
    }

    private static bool IsRelativeObjectName(string fileName)
    {
        // Empty names and names starting with either slash are rejected, since they would not stay
        // relative to the prefix.
        if (string.IsNullOrEmpty(fileName) || fileName[0] == '/' || fileName[0] == '\\')
            return false;

        // Splits on both separators, so "a/../b" and "a\.\b" fail, while "a//b" passes because an
        // empty segment is allowed.
        return fileName.Split('/', '\\').All(segment => segment != ".." && segment != ".");
    }

    public void AddData(string key, string value)
    {
    }

    public Task Completed() => Task.CompletedTask;

    private readonly IS3Storage _storage;
    private readonly string _bucketName;
    private readonly string _basePathSuffix;
}
