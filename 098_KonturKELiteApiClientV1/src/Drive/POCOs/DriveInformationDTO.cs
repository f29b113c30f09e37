namespace Kontur.KELite.Api.Client.V1.Drive.POCOs
{
    using System;

    /// <summary>
    /// Dto, представляющий собой информацию о Drive.ru.
    /// </summary>
    public class DriveInformationDTO
    {
        /// <summary>
        /// Информация для загрузки частей документа.
        /// </summary>
        public UploadInformationDTO UploadInformation { get; set; }

        /// <summary>
        /// Конечная ссылка загруженного контента.
        /// </summary>
        public Uri UploadedContentUri { get; set; }
    }
}
