/*
 * Tests the certificate helper and the expiry text against certificates built in memory with
 * BouncyCastle. MakeCertificate builds a self-signed certificate whose issuer and subject are the
 * same name, and the assertions depend on the exact subject values it sets. The only thing that
 * differs between a qualified and an unqualified certificate is one extension.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using Xunit;
using Certificate = TelnoVik.LIT.Cryptography.Certificate;

namespace Tests.KELiteTools
{
    public class CertificateHelperTests
    {
        /// <summary>A self-signed certificate with the subject of a Russian organization's qualified certificate.</summary>
        private static Certificate MakeCertificate(bool qualified)
        {
            // The two lists run in parallel because X509Name pairs oids[i] with values[i]. The
            // local Add function keeps them in step.
            var oids = new List<DerObjectIdentifier>();
            var values = new List<string>();
            void Add(string oid, string value)
            {
                oids.Add(new DerObjectIdentifier(oid));
                values.Add(value);
            }
            Add("2.5.4.3", "ООО Ромашка");
            Add("2.5.4.10", "ООО \"Ромашка\"");
            // FindFIO is expected to join the surname and the given names with a space, giving
            // "Иванов Иван Иванович".
            Add("2.5.4.4", "Иванов");
            Add("2.5.4.42", "Иван Иванович");
            Add("1.2.643.100.4", "7701234567");
            Add("1.2.643.100.1", "1027700132195");
            // This single "KEY=value/KEY=value" attribute is where the test expects FindInnKpp to
            // find 770101001 and FindFssRegNumber to find 7701000001.
            Add("1.2.840.113549.1.9.2", "KPP=770101001/РегНомерФСС=7701000001");
            var name = new X509Name(oids, values);

            var keys = new RsaKeyPairGenerator();
            // The key's size plays no part in the assertions; only the subject and the extension
            // are read.
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(12345));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            // NotBefore is set a day back, so the certificate is already valid when the tests run.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(new DateTime(2030, 1, 31, 0, 0, 0, DateTimeKind.Utc));
            generator.SetPublicKey(pair.Public);
            if (qualified) generator.AddExtension("1.2.643.100.111", false, new DerUtf8String("КриптоПро CSP"));
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private));
            // The certificate reaches the library's Certificate type through its DER encoding.
            return new Certificate(certificate.GetEncoded());
        }

        [Fact]
        public void Owner_is_read_from_the_subject()
        {
            var helper = new CertificateHelper();
            var certificate = MakeCertificate(true);

            Assert.Equal("7701234567", helper.FindInn(certificate));
            // ToString joins the INN and the KPP with a hyphen.
            Assert.Equal("7701234567-770101001", helper.FindInnKpp(certificate).ToString());
            Assert.Equal("Иванов Иван Иванович", helper.FindFIO(certificate));
            Assert.Equal("ООО \"Ромашка\"", helper.FindOrgName(certificate));
            Assert.Equal("7701000001", helper.FindFssRegNumber(certificate));
            Assert.True(helper.IsLegalEntityOrIndividualBusinessman(certificate));
            Assert.True(helper.IsQualifiedCertificate(certificate));
            Assert.False(helper.IsQualifiedCertificate(MakeCertificate(false)));
        }

        [Fact]
        public void Certificate_text_tells_the_expiry()
        {
            var text = new CertificateText(new CertificateHelper());
            var validTo = new DateTime(2030, 1, 31);

            // A date before validTo gives the date with the month in the genitive; a date after it
            // gives text beginning "истёк".
            Assert.Equal("действителен до 31 января 2030 г.", text.GetValidToText(new DateTime(2029, 1, 1), validTo));
            Assert.StartsWith("истёк", text.GetValidToText(new DateTime(2030, 2, 1), validTo));
        }
    }
}
