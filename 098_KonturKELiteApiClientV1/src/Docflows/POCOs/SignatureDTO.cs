namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    using System;

    /// <summary>
    /// DTO, представляющий электронную подпись.
    /// </summary>
    public class SignatureDTO
    {
        /// <summary>
        /// ID подписи.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Тип подписи.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Содержимое подписи.
        /// </summary>
        public byte[] ContentData { get; set; }

        /// <summary>
        /// Ссылка на контент.
        /// </summary>
        public Uri ContentUri { get; set; }
    }
}
