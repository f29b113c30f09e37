namespace Kontur.KELite.Api.Client.V1.Drive.POCOs
{
    using System;

    /// <summary>
    /// Dto, представляющий информации для загрузки контента по частям в Drive.ru.
    /// </summary>
    public class UploadInformationDTO
    {
        /// <summary>
        /// Ссылка для загрузки частей контента.
        /// </summary>
        public Uri PartsUploadUri { get; set; }

        /// <summary>
        /// Количество байт, которые уже учстанвили Drive.ru.
        /// </summary>
        public long AlreadyUploadedBytes { get; set; }
    }
}
