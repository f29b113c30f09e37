namespace Kontur.KELite.Api.Client.V1.Drive.POCOs
{
    using System;

    /// <summary>
    /// Dto, представляющий собой запрос на создание DriveInformationDTO.
    /// </summary>
    public class DriveInformationRequestDTO
    {
        /// <summary>
        /// Максимальное количество дней, на сколько достаточно сохранить документ в Drive.ru.
        /// </summary>
        public int? DaysToLive { get; set; }

        /// <summary>
        /// Уникальный идентификатор контента в Drive.ru.
        /// </summary>
        public Guid ContentDriveId { get; set; }

        /// <summary>
        /// ContentType.
        /// </summary>
        public string ContentType { get; set; }
    }
}
