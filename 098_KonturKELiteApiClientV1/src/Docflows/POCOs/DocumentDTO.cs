namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    using System;

    using JetBrains.Annotations;

    /// <summary>
    /// DTO, представляющий документ, содержащийся в транакции на обработку.
    /// </summary>
    public class DocumentDTO
    {
        /// <summary>
        /// ID документа.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Тип документа.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Имя файла.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// ContentType.
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Тип шифрования.
        /// </summary>
        public string EncryptionType { get; set; }

        /// <summary>
        /// Тип сжатия.
        /// </summary>
        public string CompressionType { get; set; }

        /// <summary>
        /// Содержимое документа.
        /// </summary>
        public byte[] ContentData { get; set; }

        /// <summary>
        /// Ссылка на контент.
        /// </summary>
        public Uri ContentUri { get; set; }

        /// <summary>
        /// Описание документа.
        /// </summary>
        public DocumentDescriptionDTO DocumentDescription { get; set; }

        /// <summary>
        /// Расшифрованный контент.
        /// </summary>
        [CanBeNull]
        public Uri DecryptedContentUri { get; set; }

        /// <summary>
        /// Подписи.
        /// </summary>
        public SignatureDTO[] Signatures { get; set; }
    }
}
