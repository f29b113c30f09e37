using TelnoVik.LIT.Cryptography;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A signature of a document: who signed it (its type name, such as "pfrRepresentative") and with what certificate.</summary>
    public interface ISignature
    {
        /// <summary>The signer's kind as stored ("chief", "pfrRepresentative", ...).</summary>
        string SignatureTypeObsolete { get; }
        Certificate Certificate { get; }
        byte[] Content { get; }
    }
}
