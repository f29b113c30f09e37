using System.Threading.Tasks;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Files.Domain;

namespace TelnoVik.Talk.Files
{
    /// <summary>
    /// File operations scoped by user domain: upload, download, soft or permanent delete, and
    /// metadata lookup.
    /// </summary>
    public interface IFilesService
    {
        /// <summary>
        /// Загрузка файла на сервер.
        /// </summary>
        /// <param name="domain">Домен</param>
        /// <param name="uploadParams">Параметры загрузки</param>
        /// <returns>Информация о файле</returns>
        Task<File> Upload(UserDomain domain, FileUploadParams uploadParams);

        /// <summary>
        /// Скачать файл по идентификатору.
        /// </summary>
        /// <param name="domain">Домен</param>
        /// <param name="fileKey">Идентификатор файла</param>
        /// <param name="downloadParams">Параметры скачивания</param>
        /// <returns>Содержимое файла</returns>
        Task<DownloadResult> Download(UserDomain domain, string fileKey, FileDownloadParams downloadParams);

        /// <summary>
        /// Удаление файла
        /// </summary>
        /// <param name="domain">Домен</param>
        /// <param name="fileKey">Идентификатор файла</param>
        /// <param name="permanently">Удалить файл навсегда (без возможности восстановления)</param>
        /// <returns></returns>
        Task Delete(UserDomain domain, string fileKey, bool permanently = false);

        /// <summary>
        /// Получить информацию о файле
        /// </summary>
        /// <param name="domainId">Идентификатор домена</param>
        /// <param name="fileKey">Идентификатор файла</param>
        /// <returns></returns>
        Task<File> GetInfo(string domainId, string fileKey);
    }
}
