namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    using System;

    /// <summary>
    /// DTO, представляющий транзакцию.
    /// </summary>
    public class TransactionDTO
    {
        /// <summary>
        /// ID транзакции.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Тип транзакции.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Дата создания.
        /// </summary>
        public DateTime? CreationDate { get; set; }

        /// <summary>
        /// Документы, содержащиеся в транзакции.
        /// </summary>
        public DocumentDTO[] Documents { get; set; }

        /// <summary>
        /// Ответ на данную транзакцию,
        /// </summary>
        public TransactionDTO Reply { get; set; }
    }
}
