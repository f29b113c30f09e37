using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.TransportObjects.TransportPackage
{
    /// <summary>
    /// The documents and signatures of one transaction of a docflow, as the program sends or loads them.
    /// </summary>
    public class ExternPackage
    {
        /// <summary>
        /// Values are stored without checks, so transactionName may be null.
        /// </summary>
        public ExternPackage(ExternDocFlowEnum dcType, Guid dcId, string transactionName, Guid transactionId, DateTime date)
        {
            DCType = dcType;
            DcId = dcId;
            TransactionName = transactionName;
            TransactionId = transactionId;
            Date = date;
        }

        public ExternDocFlowEnum DCType { get; }
        public Guid DcId { get; }
        public string TransactionName { get; }
        public Guid TransactionId { get; }
        public DateTime Date { get; }

        /// <summary>
        /// Returns the list itself, not a copy. Adding a document while a caller enumerates it
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerable<ExternPackageDocument> GetDocuments() => documents;

        /// <summary>
        /// ToList returns a snapshot, which is empty when nothing matches. It does not check that a
        /// document with that id was added.
        /// </summary>
        public IEnumerable<ExternPackageSignature> FindSignatures(Guid documentId) => signatures.Where(s => s.DocumentId == documentId).ToList();

        public void AddDocument(ExternPackageDocument document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            // Duplicates are not rejected, and documents keep the order in which they were added.
            documents.Add(document);
        }

        public void AddSignature(ExternPackageSignature signature)
        {
            if (signature == null)
                throw new ArgumentNullException(nameof(signature));
            // A signature is accepted even if no document in the package has its DocumentId.
            signatures.Add(signature);
        }

        private readonly List<ExternPackageDocument> documents = new List<ExternPackageDocument>();
        private readonly List<ExternPackageSignature> signatures = new List<ExternPackageSignature>();
    }

    public class ExternPackageDocument
    {
        /// <summary>
        /// No null checks; rawContent and the strings may be null.
        /// </summary>
        public ExternPackageDocument(Guid id, string type, string filename, string contentType, ExternCompressionEnum compressionType, ExternEncryptionEnum encryptionType, IDataWithSize rawContent)
        {
            Id = id;
            Type = type;
            Filename = filename;
            ContentType = contentType;
            CompressionType = compressionType;
            EncryptionType = encryptionType;
            RawContent = rawContent;
        }

        public Guid Id { get; }
        public string Type { get; }
        public string Filename { get; }
        public string ContentType { get; }
        public ExternCompressionEnum CompressionType { get; }
        public ExternEncryptionEnum EncryptionType { get; }
        public IDataWithSize RawContent { get; }

        /// <summary>Compress the content on the wire when it is not compressed already.</summary>
        public bool CompressWhenSending { get; set; }
    }

    public class ExternPackageSignature
    {
        public ExternPackageSignature(Guid documentId, ExternSignerEnum type, ExternEncryptionEnum encryptionType, byte[] contentBytes)
        {
            DocumentId = documentId;
            Type = type;
            EncryptionType = encryptionType;
            // Keeps the caller's array itself, so later changes to it show through.
            ContentBytes = contentBytes;
        }

        public Guid DocumentId { get; }
        public ExternSignerEnum Type { get; }
        public ExternEncryptionEnum EncryptionType { get; }
        public byte[] ContentBytes { get; }
    }
}
