/*
 * Describes an encryption job by input URI and certificate thumbprints, with an algorithm OID that
 * has a preset default.
 */
using System.Collections.Generic;
using Portal.DataModel.Enigma.Common;

namespace Portal.DataModel.Enigma.Requests
{
    public class CryptTask
    {
        public string InputUri { get; set; }

        public IEnumerable<string> CertificateThumbprints { get; set; }

        public string AlgorithmOid { get; set; } = "1.2.643.2.2.21";
    }
}
