/*
 * Decides whether verification results pass at a required certificate validation level. Response
 * overloads need every per-signer result to pass through List.TrueForAll, so an empty list counts
 * as passing. A signer passes when its signature is valid and its certificate passes. Depending on
 * CadesType, its timestamps must also pass and fall inside the signer's validity period.
 * Certificate checks compare LastPassedLevel with the required level and fail on an expired
 * private key usage period.
 */
using System;
using Portal.DataModel.Enigma.Common;
using Portal.DataModel.Enigma.Requests;

namespace Portal.DataModel.Enigma.Responses
{
    public static class VerifyResponseExtensions
    {
        public static bool IsOk(this CadesVerifyResponse response, CertificateValidationLevel level)
        {
            return response.VerificationResults.TrueForAll(r => r.IsOk(level));
        }

        public static bool IsOk(this PdfVerifyResponse response, CertificateValidationLevel level)
        {
            return response.VerificationResults.TrueForAll(r => r.IsOk(level));
        }

        public static bool IsOk(this SignerInfoVerificationResult result, CertificateValidationLevel level)
        {
            var isOk = result.SignatureIsValid && result.CertificateVerificationResult.IsOk(level);
            // Relies on enum order: every type ordered at or after CadesT needs a passing
            // signature timestamp.
            if (result.CadesType >= CadesType.CadesT)
            {
                isOk = isOk && result.SignatureTimestampVerificationResult.IsOk(level);
                // Runs only after the timestamp check above has passed, and that check requires
                // GenerationTime.HasValue, so .Value does not throw.
                isOk = isOk && result.SignerInfo.CheckForValidPeriod(result.SignatureTimestampVerificationResult.GenerationTime!.Value);
            }
            // Type1 variants check the X1 timestamp and Type2 variants the X2 timestamp, so each
            // type gets at most one of these checks.
            if (result.CadesType == CadesType.CadesXType1 || result.CadesType == CadesType.CadesXLongType1)
            {
                isOk = isOk && result.X1TimestampVerificationResult.IsOk(level);
                isOk = isOk && result.SignerInfo.CheckForValidPeriod(result.X1TimestampVerificationResult.GenerationTime!.Value);
            }
            if (result.CadesType == CadesType.CadesXType2 || result.CadesType == CadesType.CadesXLongType2)
            {
                isOk = isOk && result.X2TimestampVerificationResult.IsOk(level);
                isOk = isOk && result.SignerInfo.CheckForValidPeriod(result.X2TimestampVerificationResult.GenerationTime!.Value);
            }
            // CadesA fails here whatever the earlier checks returned.
            if (result.CadesType == CadesType.CadesA)
            {
                isOk = false;
            }
            return isOk;
        }

        public static bool IsOk(this CertificateVerificationResult result, CertificateValidationLevel level)
        {
            // A missing certificate result passes only when the required level is None.
            if (result == null)
                return level == CertificateValidationLevel.None;
            // Passes when the certificate reached the required level or any level ordered after
            // it.
            var ok = result.LastPassedLevel >= level;
            // Without a usage period, the level check alone decides. With one, an expired period
            // fails even at a passing level.
            if (result.PrivateKeyUsagePeriod == null)
                return ok;
            return ok && result.PrivateKeyUsagePeriod.WasExpired == false;
        }

        public static bool IsOk(this TimestampVerificationResult result, CertificateValidationLevel level)
        {
            // Fails on null. Otherwise it needs valid integrity and signature, a generation time,
            // a certificate allowed to sign timestamps, and that certificate passing the level.
            return result != null && result.IntegrityIsValid && result.SignatureIsValid && result.GenerationTime.HasValue &&
                   result.CertificateCanSignTimestamps && result.CertificateVerificationResult.IsOk(level);
        }

        public static bool CheckForValidPeriod(this SignerInfo signerInfo, DateTime timestamp)
        {
            // Both sides go to UTC so that values of different DateTime kinds compare correctly.
            // Bounds are inclusive, so a timestamp equal to NotAfter passes.
            timestamp = timestamp.ToUniversalTime();
            return timestamp <= signerInfo.NotAfter.ToUniversalTime() &&
                   timestamp >= signerInfo.NotBefore.ToUniversalTime();
        }

        public static bool IsOk(this ExtendedVerifySignatureAndCertificatesResponse response, CertificateValidationLevel level)
        {
            return response.VerificationResults.TrueForAll(r => r.IsOk(level));
        }

        /// <summary>
        /// Checks only the signature and the certificate level; timestamps are not examined.
        /// </summary>
        public static bool IsOk(this ExtendedVerificationResult result, CertificateValidationLevel level)
        {
            return result.SignatureIsValid && result.CertificateVerificationResult.IsOk(level);
        }
    }
}
