namespace Kontur.KELite.Api.Client.V1.DecryptedContents
{
    using System;

    /// <summary>
    /// Public fields, not properties; a serializer that reads only properties would skip them.
    /// </summary>
    public class DecryptedContentDTO
    {
        /// <summary>
        /// Имя файла.
        /// </summary>
        public string FileName;

        /// <summary>
        /// Ссылка на расшифрованный контент.
        /// </summary>
        public Uri DecryptedContentUri;

        /// <summary>
        /// Ссылка на контент подписи.
        /// </summary>
        public Uri SignatureContentUri;

        /// <summary>
        /// Признак, указывающий, является ли контент частичным результатом расшифрования (требуются дополнительные операции расшифрования)
        /// </summary>
        public bool? IsPartiallySuccessful;
    }
}
