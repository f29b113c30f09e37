/*
 * Checks the text shown for a document that could not be decrypted because the recipient
 * certificate has no key. BouncyCastle makes a self-signed certificate with a given expiry, and
 * its encoded bytes go into the current user's store without a private key. The document's failure
 * data names that certificate's serial as recipient. The culture is set to en-US while the factory
 * runs, so the Russian title and expiry date are checked not to follow it. The culture is restored
 * and the certificate removed in `finally`.
 */
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>What is shown in place of a document that could not be received.</summary>
    public class UnreceivedDocumentViewInfoFactoryTests
    {
        [Fact]
        public void AKeylessCertificateIsOfferedWithItsExpiryDateWhateverTheMachinesCulture()
        {
            // The expiry is set at noon UTC.
            var certificate = MakeCertificate(new DateTime(2030, 12, 31, 12, 0, 0, DateTimeKind.Utc));
            var factory = new UnreceivedDocumentViewInfoFactory();
            var document = new UnreceivedDocument
                {
                    BadTransactionInfo = new BadTransactionInfo
                        {
                            ExceptionType = "DecryptionException",
                            ExceptionData = "DecryptionException" + Environment.NewLine + "#Recipients: " + certificate.SerialNumber
                        }
                };
            var culture = Thread.CurrentThread.CurrentCulture;
            // The user's store holds the certificate without its key.
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                // Opened `ReadWrite` because the test both adds and removes the certificate.
                store.Open(OpenFlags.ReadWrite);
                // A certificate built from encoded bytes alone carries no private key, so the
                // store holds it keyless.
                store.Add(certificate);
                // Set only after the store is prepared, and just around the factory call.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                try
                {
                    var info = factory.Create(document);

                    Assert.Equal("Не найден ключ", info.Title);
                    Assert.Contains("действителен до 31 декабря 2030 г.", info.Text);
                }
                finally
                {
                    // Runs even when an assertion fails, so neither the culture nor the
                    // certificate outlives the test.
                    Thread.CurrentThread.CurrentCulture = culture;
                    store.Remove(certificate);
                }
            }
        }

        private static X509Certificate2 MakeCertificate(DateTime notAfter)
        {
            var keys = new RsaKeyPairGenerator();
            // 1024-bit RSA keys from a new `SecureRandom`.
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var pair = keys.GenerateKeyPair();
            var name = new X509Name("CN=Бухгалтер");
            var generator = new X509V3CertificateGenerator();
            // A random serial from 1 to int.MaxValue − 1, since the upper bound of `Next` is
            // exclusive.
            generator.SetSerialNumber(BigInteger.ValueOf(new Random().Next(1, int.MaxValue)));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            // Valid for the one year that ends at `notAfter`.
            generator.SetNotBefore(notAfter.AddYears(-1));
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(pair.Public);
            // Issuer and subject are the same name, and the certificate is signed with its own
            // private key, so it is self-signed.
            return new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private)).GetEncoded());
        }
    }
}
