// TelnoVik.LIT.Cryptography: the program's certificate value and the decryption service it signs in with.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace TelnoVik.LIT.Cryptography
{
    /// <summary>A certificate kept as its DER bytes; equal when the bytes are equal.</summary>
    [Serializable]
    public class Certificate : IEquatable<Certificate>
    {
        /// <summary>
        /// A private copy: the constructor and GetRawCertData both clone the array, so no caller
        /// can change the bytes that equality and hashing read.
        /// </summary>
        private readonly byte[] rawData;
        /// <summary>
        /// Parsed only when first needed, and not serialized. After deserialization it is null and
        /// is rebuilt from rawData.
        /// </summary>
        [NonSerialized] private X509Certificate2 x509;

        public Certificate(byte[] rawData)
        {
            if (rawData == null) throw new ArgumentNullException(nameof(rawData));
            this.rawData = (byte[])rawData.Clone();
        }

        /// <summary>
        /// Throws for a null certificate; the implicit conversion below maps null to null instead.
        /// </summary>
        public Certificate(X509Certificate certificate) : this(certificate.GetRawCertData())
        {
        }

        /// <summary>The certificate of the X.509 one (null for null).</summary>
        public static implicit operator Certificate(X509Certificate certificate) => certificate == null ? null : new Certificate(certificate);

        /// <summary>
        /// Parses the bytes on first need and keeps the result for the object's life.
        /// </summary>
        private X509Certificate2 X509 => x509 ?? (x509 = new X509Certificate2(rawData));

        public byte[] GetRawCertData() => (byte[])rawData.Clone();
        public byte[] Serialize() => GetRawCertData();
        public static Certificate Deserialize(byte[] data) => data == null ? null : new Certificate(data);
        /// <summary>
        /// Returns a new instance on every call, separate from the cached one, so disposing it
        /// leaves this object usable.
        /// </summary>
        public X509Certificate2 GetX509Certificate() => new X509Certificate2(rawData);
        public string SerialNumber => X509.SerialNumber;
        public DateTime ValidTo => X509.NotAfter;
        public DateTime ValidFrom => X509.NotBefore;
        public string Subject => X509.Subject;
        public string Issuer => X509.Issuer;
        public string GetThumbprint() => X509.Thumbprint;

        /// <summary>True when the personal store of the current user holds this certificate with its private key.</summary>
        public bool HasPrivateKey()
        {
            // If the parsed certificate already reports a key, that settles it. Otherwise the
            // current user's personal store is searched by thumbprint.
            if (X509.HasPrivateKey) return true;
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                // validOnly is false, so expired or untrusted copies in the store count too.
                foreach (var c in store.Certificates.Find(X509FindType.FindByThumbprint, X509.Thumbprint, false))
                    if (c.HasPrivateKey) return true;
            }
            return false;
        }

        public bool Equals(Certificate other) => other != null && StructuralEquals(rawData, other.rawData);
        public override bool Equals(object obj) => Equals(obj as Certificate);
        /// <summary>
        /// Hashes every byte, so certificates that are equal hash alike, and unchecked lets the
        /// product wrap around. Example: the bytes {1, 2} give (17*31+1)*31+2 = 16370.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var h = 17;
                foreach (var b in rawData) h = h * 31 + b;
                return h;
            }
        }
        public override string ToString() => Subject;

        /// <summary>
        /// Compares the lengths first, then byte by byte, stopping at the first difference.
        /// </summary>
        private static bool StructuralEquals(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            for (var i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
            return true;
        }
    }

    public interface ICrypt
    {
        byte[] Decrypt(byte[] data, Certificate certificate);
    }

    /// <summary>Decrypts CMS (PKCS#7 enveloped) data with the private key of the certificate found in the user's store.</summary>
    public class Crypt : ICrypt
    {
        /// <summary>
        /// Decodes the envelope, collects the store's certificates with the same thumbprint, and
        /// adds the given certificate when it holds a key. EnvelopedCms then decrypts with the key
        /// found among them. Only a CryptographicException is turned into a DecryptionException.
        /// </summary>
        public byte[] Decrypt(byte[] data, Certificate certificate)
        {
            try
            {
                var envelope = new EnvelopedCms();
                envelope.Decode(data);
                var extra = new X509Certificate2Collection();
                var x509 = certificate.GetX509Certificate();
                using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    // Copies in the store can carry the private key that a certificate built from
                    // DER bytes lacks.
                    extra.AddRange(store.Certificates.Find(X509FindType.FindByThumbprint, x509.Thumbprint, false));
                }
                if (x509.HasPrivateKey) extra.Add(x509);
                envelope.Decrypt(extra);
                // The decrypted content, without the envelope around it.
                return envelope.ContentInfo.Content;
            }
            catch (CryptographicException e)
            {
                // The original exception is kept as InnerException.
                throw new DecryptionException(e.Message, e);
            }
        }
    }

    public class DecryptionException : Exception
    {
        public DecryptionException(string message) : base(message) { }
        public DecryptionException(string message, Exception inner) : base(message, inner) { }
    }
}
