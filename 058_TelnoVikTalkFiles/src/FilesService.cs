/*
 * Coordinates file storage with the file records kept in the repository. Upload picks a handler by
 * content type, stores the bytes, and then saves the returned record. Download and Delete first
 * look up the record by domain id and key, reject records that are missing or already removed, and
 * then use the handler chosen by the record's stored content type. Delete touches storage only
 * when permanently is set, and it always ends by marking the record removed. GetInfo returns null
 * instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Backyard;
using Backyard.Barrel.Client;
using Backyard.Data;
using Backyard.Data.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Files.Containers;
using TelnoVik.Talk.Files.Domain;

namespace TelnoVik.Talk.Files
{
    /// <inheritdoc cref="IFilesService" />
    internal class FilesService : IFilesService
    {
        public FilesService(IFileUploaderFactory uploaderFactory,
                            IRepository<File> repository,
                            ILogger<FilesService> logger)
        {
            _uploaderFactory = uploaderFactory;
            _repository = repository;
            _logger = logger;
        }

        /// <summary>
        /// Загрузка файла на сервер.
        /// </summary>
        /// <param name="domain">Домен</param>
        /// <param name="uploadParams">Параметры загрузки</param>
        /// <returns>Информация о файле</returns>
        public async Task<File> Upload(UserDomain domain, FileUploadParams uploadParams)
        {
            // Resolved before the try block, so a missing content type reaches the caller as the
            // factory's FileException and is not logged here.
            var uploader = _uploaderFactory.Resolve(uploadParams.ContentType);
            try
            {
                var meta = await uploader.Upload(domain, uploadParams);
                // Storage comes first because the record needs the date and size that storage
                // returns.
                await _repository.AddAsync(meta);

                return meta;
            }
            catch (BarrelClientException e)
            {
                // Only storage client errors are logged and rewrapped; other exceptions pass
                // through unchanged.
                _logger.LogError(e,
                                 "{barrelContainerName} container exception. DomainId={domainId}, UserId={userId}, FileName={fileName} ContentType={contentType}",
                                 uploader?.GetType(),
                                 domain.Id,
                                 uploadParams.UserId,
                                 uploadParams.FileName,
                                 uploadParams.ContentType);
                // The new FileException carries only the message with the module prefix; the
                // original exception is not attached as the inner exception.
                throw new FileException(e.Message);
            }
        }

        /// <summary>
        /// Скачать файл по идентификатору.
        /// </summary>
        /// <param name="domain">Домен</param>
        /// <param name="fileKey">Идентификатор файла</param>
        /// <param name="downloadParams">Параметры скачивания</param>
        /// <returns>Содержимое файла</returns>
        public async Task<DownloadResult> Download(UserDomain domain, string fileKey, FileDownloadParams downloadParams)
        {
            // Both the domain id and the key must match, so a key that belongs to another domain
            // is reported as not found.
            var meta = await _repository.GetAll()
                                        .FirstOrDefaultAsync(x => x.DomainId == domain.Id && x.Key == fileKey);
            if (meta == null)
                throw new FileNotFoundException("Файл не найден");
            // A soft-deleted record still exists, so it is reported with a different error than a
            // missing one.
            if (meta.IsRemoved)
                throw new FileException("Файл удален");

            // The handler is chosen from the stored content type. For example, a record saved as
            // "image/png" is read from image storage, and the quality setting applies.
            var stream = await _uploaderFactory.Resolve(meta.ContentType)
                                               .Download(domain, meta.FilePath, meta.Size, downloadParams);
            return DownloadResult.CreateFileResult(stream, meta.ContentType, meta.FileName);
        }

        /// <summary>
        /// Удаление файла
        /// </summary>
        /// <param name="domain">Домен</param>
        /// <param name="fileKey">Идентификатор файла</param>
        /// <param name="permanently">Удалить файл навсегда (без возможности восстановления)</param>
        /// <returns></returns>
        public async Task Delete(UserDomain domain, string fileKey, bool permanently = false)
        {
            var meta = await _repository.GetAll()
                                        .FirstOrDefaultAsync(x => x.DomainId == domain.Id && x.Key == fileKey);
            if (meta == null)
                throw new FileNotFoundException("Файл не найден");
            if (meta.IsRemoved)
                throw new FileException("Файл удален");

            // Without permanently, storage is not touched, and only the record is marked removed.
            if (permanently)
            {
                // permanently is always true when this call runs.
                await _uploaderFactory.Resolve(meta.ContentType)
                                      .Delete(domain, meta.FilePath, permanently);
            }

            // Both paths end here, so even a permanent delete keeps the record, marked removed. A
            // later Delete or Download on the same key then throws the "removed" error.
            meta.SetRemoved();
            await _repository.UpdateAsync(meta);
        }

        /// <summary>
        /// Получить информацию о файле
        /// </summary>
        /// <param name="domainId">Идентификатор домена</param>
        /// <param name="fileKey">Идентификатор файла</param>
        /// <returns></returns>
        public async Task<File> GetInfo(string domainId, string fileKey)
        {
            // Unlike Download and Delete, this query filters out removed records, so a missing
            // file and a removed file both give null.
            var meta = await _repository.GetAll()
                                        .FirstOrDefaultAsync(x => x.DomainId == domainId && x.Key == fileKey && !x.IsRemoved);
            return meta;
        }

        private readonly ILogger<FilesService> _logger;
        private readonly IRepository<File> _repository;
        private readonly IFileUploaderFactory _uploaderFactory;
    }
}
