/*
 * Shared encryption options: subclasses supply the content through GetStreamContent. Recipients
 * are given by thumbprint or by raw certificate bytes, with optional zipping under an entry name
 * and an algorithm OID that has a preset default.
 */
using System.Collections.Generic;
using System.IO;
using Portal.DataModel.Enigma.Common;

namespace Portal.DataModel.Enigma.Requests
{
    public abstract class EncryptRequestBase
    {
        public abstract Stream GetStreamContent();

        public bool Zip { get; set; }

        public string ZipEntryName { get; set; }

        public ICollection<string> CertificateThumbprints { get; set; }

        public ICollection<byte[]> CertificateContents { get; set; }

        public string AlgorithmOid { get; set; } = "1.2.643.2.2.21";
    }
}
