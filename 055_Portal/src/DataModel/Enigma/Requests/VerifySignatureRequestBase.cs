/*
 * Base for verification requests: an optional verification time and a level that defaults to
 * Verified, which some subclasses override.
 */
using System;

namespace Portal.DataModel.Enigma.Requests
{
    public class VerifySignatureRequestBase
    {
        public DateTime? VerificationTime { get; set; }

        public CertificateValidationLevel CertificateValidationLevel { get; set; } = CertificateValidationLevel.Verified;
    }
}
