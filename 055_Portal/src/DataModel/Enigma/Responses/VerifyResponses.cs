using System;
using System.Collections.Generic;
using Portal.DataModel.Enigma.Common;
using Portal.DataModel.Enigma.Requests;

namespace Portal.DataModel.Enigma.Responses
{
    /// <summary>
    /// Answer to a CAdES signature check: one result a signer.
    /// </summary>
    public class CadesVerifyResponse
    {
        public List<SignerInfoVerificationResult> VerificationResults { get; set; }
    }

    /// <summary>
    /// Answer to a PDF signature check: one result a signer.
    /// </summary>
    public class PdfVerifyResponse
    {
        public List<SignerInfoVerificationResult> VerificationResults { get; set; }
    }

    /// <summary>
    /// Answer to an extended check of signatures and their certificates.
    /// </summary>
    public class ExtendedVerifySignatureAndCertificatesResponse
    {
        public List<ExtendedVerificationResult> VerificationResults { get; set; }
    }

    public class ExtendedVerificationResult
    {
        public bool SignatureIsValid { get; set; }

        public CertificateVerificationResult CertificateVerificationResult { get; set; }
    }

    /// <summary>
    /// Check of one signer: the signature, its certificate and, by CadesType, its timestamps.
    /// </summary>
    public class SignerInfoVerificationResult
    {
        public bool SignatureIsValid { get; set; }

        public CadesType CadesType { get; set; }

        public SignerInfo SignerInfo { get; set; }

        public CertificateVerificationResult CertificateVerificationResult { get; set; }

        public TimestampVerificationResult SignatureTimestampVerificationResult { get; set; }

        public TimestampVerificationResult X1TimestampVerificationResult { get; set; }

        public TimestampVerificationResult X2TimestampVerificationResult { get; set; }
    }

    /// <summary>
    /// Validity period of the signer's certificate.
    /// </summary>
    public class SignerInfo
    {
        public DateTime NotBefore { get; set; }

        public DateTime NotAfter { get; set; }
    }

    public class CertificateVerificationResult
    {
        public CertificateValidationLevel LastPassedLevel { get; set; }

        public PrivateKeyUsagePeriod PrivateKeyUsagePeriod { get; set; }
    }

    public class PrivateKeyUsagePeriod
    {
        public bool? WasExpired { get; set; }
    }

    public class TimestampVerificationResult
    {
        public bool IntegrityIsValid { get; set; }

        public bool SignatureIsValid { get; set; }

        public bool CertificateCanSignTimestamps { get; set; }

        public DateTime? GenerationTime { get; set; }

        public CertificateVerificationResult CertificateVerificationResult { get; set; }
    }
}
