namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    using System;

    /// <summary>
    /// DTO, представляющий ДО.
    /// </summary>
    public class DocflowDTO
    {
        /// <summary>
        /// ID пользователя.
        /// </summary>
        public Guid PortalUserId { get; set; }

        /// <summary>
        /// ID Абонента.
        /// </summary>
        public Guid AbonentId { get; set; }

        /// <summary>
        /// ID пользователя.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// ID организации.
        /// </summary>
        public Guid OrganizationId { get; set; }

        /// <summary>
        /// Тип ДО.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// ID ДО.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Описание состояния ДО.
        /// </summary>
        public DocflowStateDescriptionDTO StateDescription { get; set; }

        /// <summary>
        /// Описание ДО.
        /// </summary>
        public DocflowDescriptionDTO Description { get; set; }

        /// <summary>
        /// Транзакции.
        /// </summary>
        public TransactionDTO[] Transactions { get; set; }

        /// <summary>
        /// Дата отправки.
        /// </summary>
        public DateTime SendDateTime { get; set; }

        /// <summary>
        /// Дата последнего изменения по UTC.
        /// </summary>
        public DateTime LastChangeDateTimeUTC { get; set; }

        /// <summary>
        /// Opaque string matching the timestamp-from and timestamp-to filters of the list request;
        /// it can be passed back as received.
        /// </summary>
        public string Timestamp { get; set; }
    }
}
