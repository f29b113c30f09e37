/*
 * A persisted document signature that stores the signer kind and the certificate raw. The
 * interface members read them, and the certificate is deserialized from its bytes on each access.
 */
using System;
using TelnoVik.LIT.Cryptography;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A persisted signature of a document (table Signatures).</summary>
    public class Signature : ISignature
    {
        public Signature()
        {
            // Each new instance gets its own id before it is saved.
            Id = Guid.NewGuid();
        }

        public virtual Guid Id { get; protected set; }
        public virtual Document Document { get; set; }
        /// <summary>The signer's kind (column signatureTypeName).</summary>
        public virtual string SignatureTypeName { get; set; }
        public virtual byte[] CertificateData { get; set; }
        public virtual byte[] Content { get; set; }

        public virtual string SignatureTypeObsolete => SignatureTypeName;
        public virtual Certificate Certificate => Certificate.Deserialize(CertificateData);
    }
}
