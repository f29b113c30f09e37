/*
 * Wraps two file storages so that most operations go to the main storage first and are repeated on
 * the fallback storage only when the main one reports a missing file. Reads and downloads also
 * fall back when the main storage returns null. Uploads go only to the main storage, and the
 * remaining operations retry on the fallback only on a not-found error. Any other exception, and
 * any failure from the fallback, reaches the caller unchanged.
 */
using System.Net;
using Backyard.Barrel.Client;
using Backyard.Files;

namespace TelnoVik.Talk.FileStorage
{
    /// <summary>
    /// Объединяет несколько файловых хранилищ.
    /// Идея в первую очередь пишется и читается из <see cref="_mainStorage" />.
    /// Если в <see cref="_mainStorage" /> файл не найден, то запрос проксируется в <see cref="_fallbackStorage" />.
    /// </summary>
    internal class CombinedFileStorage : IFileStorage
    {
        public CombinedFileStorage(IFileStorage mainStorage, IFileStorage fallbackStorage)
        {
            _mainStorage = mainStorage;
            _fallbackStorage = fallbackStorage;
        }

        public Task<FileInfo[]> GetFilesAsync(string folderPath)
        {
            // Listing switches to the fallback only on a not-found error; an empty array from the
            // main storage is returned as is and is not merged with the fallback's files.
            return DoRequest(storage => storage.GetFilesAsync(folderPath));
        }

        public Task<FileInfo> GetFileAsync(string filePath)
        {
            // A null result counts as missing here, so a null or a not-found error from the main
            // storage both lead to one call on the fallback.
            return DoRequestWithMissingFallback(storage => storage.GetFileAsync(filePath));
        }

        // Файлы загружаются только в _mainStorage, без fallback
        public Task<FileInfo> UploadFileAsync(Stream stream, string filePath, IDictionary<string, string> metaData, bool overwrite)
        {
            return _mainStorage.UploadFileAsync(stream, filePath, metaData, overwrite);
        }

        public Task<FileInfo> CopyFileAsync(string srcFilePath, string dstFilePath, IDictionary<string, string> metaData)
        {
            // The whole copy runs on one storage: if the main storage reports not found, the copy
            // is retried on the fallback, so source and destination are both taken from the
            // fallback.
            return DoRequest(storage => storage.CopyFileAsync(srcFilePath, dstFilePath, metaData));
        }

        public Task<DownloadFileResult> DownloadFileAsync(string filePath)
        {
            return DoRequestWithMissingFallback(storage => storage.DownloadFileAsync(filePath));
        }

        public Task<DownloadFileResult> DownloadFileAsync(string filePath, FileRange fileRange)
        {
            return DoRequestWithMissingFallback(storage => storage.DownloadFileAsync(filePath, fileRange));
        }

        public Task DeleteFileAsync(string filePath, bool permanently)
        {
            return DoRequest(storage => storage.DeleteFileAsync(filePath, permanently));
        }

        public Task DeleteFileAsync(string filePath)
        {
            return DoRequest(storage => storage.DeleteFileAsync(filePath, false));
        }

        public Task MoveToAsync(string filePath, string newPath)
        {
            return DoRequest(storage => storage.MoveToAsync(filePath, newPath));
        }

        /// <summary>
        /// Runs the request on the main storage and runs it again on the fallback only when the
        /// main one throws a not-found BarrelClientException; the exception filter lets every other
        /// exception pass through untouched.
        /// </summary>
        private async Task<T> DoRequest<T>(Func<IFileStorage, Task<T>> request)
        {
            try
            {
                return await request(_mainStorage);
            }
            catch (Exception e) when (IsMissingFileException(e))
            {
                return await request(_fallbackStorage);
            }
        }

        /// <summary>
        /// Same as the generic overload, for operations that return no result.
        /// </summary>
        private async Task DoRequest(Func<IFileStorage, Task> request)
        {
            try
            {
                await request(_mainStorage);
            }
            catch (Exception e) when (IsMissingFileException(e))
            {
                await request(_fallbackStorage);
            }
        }

        /// <summary>
        /// Treats both signs of absence alike: a null result or a not-found exception from the main
        /// storage. Example: the main storage returns null, log stays null, the fallback is called,
        /// and its result is returned even if it is null too.
        /// </summary>
        private async Task<T?> DoRequestWithMissingFallback<T>(Func<IFileStorage, Task<T?>> request)
            where T : class
        {
            T? log;
            try
            {
                log = await request(_mainStorage);
            }
            catch (Exception e) when (IsMissingFileException(e))
            {
                log = null;
            }

            log ??= await request(_fallbackStorage);
            return log;
        }

        // Проверяет, выброшено ли было исключение из-за отсутствия файла
        private bool IsMissingFileException(Exception exception)
        {
            // Only a BarrelClientException whose StatusCode is 404 NotFound counts; other status
            // codes and other exception types are not treated as a missing file.
            return exception is BarrelClientException
                   {
                       StatusCode: HttpStatusCode.NotFound
                   };
        }

        private readonly IFileStorage _mainStorage;
        private readonly IFileStorage _fallbackStorage;
    }
}
