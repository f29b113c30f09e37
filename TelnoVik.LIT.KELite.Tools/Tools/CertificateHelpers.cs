// TelnoVik.LIT.KELite.Tools.Certificate.Helpers (+ .Tools): reads who a certificate belongs to from its subject, after
// the Russian qualified-certificate profile (INN 1.2.643.3.131.1.1, INNLE 1.2.643.100.4, OGRN 1.2.643.100.1,
// OGRNIP 1.2.643.100.5; KPP and the FSS number as "KPP=..."/"РегНомерФСС=..." parts of the
// unstructured name 1.2.840.113549.1.9.2), and shows certificates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Cert = TelnoVik.LIT.Cryptography.Certificate;

namespace TelnoVik.LIT.KELite.Tools.Certificate.Helpers
{
    public interface ICertificateHelper
    {
        string FindInn(Cert certificate);
        InnKpp FindInnKpp(Cert certificate);
        string FindFIO(Cert certificate);
        string FindOrgName(Cert certificate);
        string FindCommonName(Cert certificate);
        string FindFssRegNumber(Cert certificate);
        bool IsLegalEntityOrIndividualBusinessman(Cert certificate);
        bool IsQualifiedCertificate(Cert certificate);
    }

    public class CertificateHelper : ICertificateHelper
    {
        private const string innOid = "1.2.643.3.131.1.1";
        private const string innLeOid = "1.2.643.100.4";
        private const string ogrnOid = "1.2.643.100.1";
        private const string ogrnipOid = "1.2.643.100.5";
        private const string unstructuredNameOid = "1.2.840.113549.1.9.2";
        /// <summary>
        /// The two extension OIDs that IsQualifiedCertificate looks for.
        /// </summary>
        private const string subjectSignToolOid = "1.2.643.100.111";
        private const string issuerSignToolOid = "1.2.643.100.112";

        /// <summary>
        /// The Cert overloads only take the certificate's X509Certificate and pass it to the
        /// overloads below, so both kinds of caller share one parsing path.
        /// </summary>
        public string FindInn(Cert certificate) => FindInn(certificate.GetX509Certificate());
        public InnKpp FindInnKpp(Cert certificate) => FindInnKpp(certificate.GetX509Certificate());
        public string FindFIO(Cert certificate) => FindFIO(certificate.GetX509Certificate());
        public string FindOrgName(Cert certificate) => FindOrgName(certificate.GetX509Certificate());
        public string FindCommonName(Cert certificate) => FindCommonName(certificate.GetX509Certificate());
        public string FindFssRegNumber(Cert certificate) => FindFssRegNumber(certificate.GetX509Certificate());
        public bool IsLegalEntityOrIndividualBusinessman(Cert certificate) => IsLegalEntityOrIndividualBusinessman(certificate.GetX509Certificate());
        public bool IsQualifiedCertificate(Cert certificate) => IsQualifiedCertificate(certificate.GetX509Certificate());

        /// <summary>The organization's INN (INNLE) when there is one, else the INN, without leading zeros of the 12-digit form.</summary>
        public string FindInn(X509Certificate certificate)
        {
            var subject = Parse(certificate);
            // INNLE wins when both are present; a 12-digit value such as "001234567890" becomes
            // "1234567890", while a 10-digit value is kept as it is.
            var inn = Get(subject, innLeOid) ?? Get(subject, innOid);
            if (inn == null) return null;
            return inn.Length == 12 && inn.StartsWith("00") ? inn.Substring(2) : inn;
        }

        public InnKpp FindInnKpp(X509Certificate certificate)
        {
            var inn = FindInn(certificate);
            if (inn == null) return null;
            // The KPP is taken from the unstructured name under "KPP" or its Cyrillic form;
            // without one the pair still comes back, with an empty KPP, whereas no INN at all
            // gives null.
            return new InnKpp(inn, FindUnstructured(Parse(certificate), "KPP", "КПП") ?? "");
        }

        /// <summary>Surname and given names (SN + G); the common name when they are absent.</summary>
        public string FindFIO(X509Certificate certificate)
        {
            var subject = Parse(certificate);
            var surname = Get(subject, "2.5.4.4");
            var given = Get(subject, "2.5.4.42");
            // Either part may be missing; empty parts are dropped, so a surname alone comes back
            // with no trailing space.
            if (surname != null || given != null) return string.Join(" ", new[] {surname, given}.Where(s => !string.IsNullOrEmpty(s)));
            return Get(subject, "2.5.4.3");
        }

        /// <summary>
        /// Without an O attribute the organization name falls back to the common name, so for a
        /// personal certificate it can equal FindFIO's fallback.
        /// </summary>
        public string FindOrgName(X509Certificate certificate) => Get(Parse(certificate), "2.5.4.10") ?? FindCommonName(certificate);
        public string FindCommonName(X509Certificate certificate) => Get(Parse(certificate), "2.5.4.3");
        /// <summary>
        /// Any of the three keys is accepted, compared without regard to case.
        /// </summary>
        public string FindFssRegNumber(X509Certificate certificate) => FindUnstructured(Parse(certificate), "РегНомерФСС", "FSS", "RegNumFSS");

        public bool IsLegalEntityOrIndividualBusinessman(X509Certificate certificate)
        {
            var subject = Parse(certificate);
            // The presence of either OGRN or OGRNIP is enough; the value itself is not checked.
            return Get(subject, ogrnOid) != null || Get(subject, ogrnipOid) != null;
        }

        /// <summary>A qualified certificate names the signing tools of its owner and of its issuer.</summary>
        public bool IsQualifiedCertificate(X509Certificate certificate)
        {
            var x509 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
            // Either extension alone makes the certificate count as qualified.
            return x509.Extensions.Cast<X509Extension>().Any(e => e.Oid.Value == subjectSignToolOid || e.Oid.Value == issuerSignToolOid);
        }

        private static string FindUnstructured(IList<KeyValuePair<string, string>> subject, params string[] keys)
        {
            var unstructured = Get(subject, unstructuredNameOid);
            if (unstructured == null) return null;
            // For "INN=123/KPP=456789;RegNumFSS=1" the parts are split on '/', ';' and ','; asking
            // for "KPP" returns "456789"; a value that itself contains one of these separators is
            // cut off at it.
            foreach (var part in unstructured.Split('/', ';', ','))
            {
                // The limit of 2 keeps any later '=' inside the value; a part without '=' is
                // skipped.
                var pair = part.Split(new[] {'='}, 2);
                if (pair.Length == 2 && keys.Any(k => string.Equals(k, pair[0].Trim(), StringComparison.OrdinalIgnoreCase)))
                    return pair[1].Trim();
            }
            return null;
        }

        private static string Get(IList<KeyValuePair<string, string>> subject, string oid)
        {
            // The first attribute with the OID wins; repeats after it are ignored.
            foreach (var pair in subject)
                if (pair.Key == oid)
                    return pair.Value;
            return null;
        }

        /// <summary>The subject's relative names as (OID, text), in order, read from the subject's DER (Mono's text form of a name loses quotes).</summary>
        internal static IList<KeyValuePair<string, string>> Parse(X509Certificate certificate)
        {
            var x509 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
            var result = new List<KeyValuePair<string, string>>();
            // The subject's DER is a SEQUENCE (0x30) of SETs (0x31), each holding SEQUENCEs of an
            // OID (0x06) followed by a string value.
            var der = x509.SubjectName.RawData;
            var position = 0;
            var nameEnd = ReadHeader(der, ref position, 0x30);
            while (position < nameEnd)
            {
                var setEnd = ReadHeader(der, ref position, 0x31);
                // Each attribute of a SET with several values becomes its own pair, in the order
                // in which it is stored.
                while (position < setEnd)
                {
                    var pairEnd = ReadHeader(der, ref position, 0x30);
                    var oidEnd = ReadHeader(der, ref position, 0x06);
                    var oid = DecodeOid(der, position, oidEnd);
                    position = oidEnd;
                    // The value's own tag is passed as the expected one, so any string type is
                    // accepted and DecodeString picks the decoding from it.
                    var tag = der[position];
                    var valueEnd = ReadHeader(der, ref position, tag);
                    result.Add(new KeyValuePair<string, string>(oid, DecodeString(tag, der, position, valueEnd - position)));
                    // Jumping to pairEnd and then setEnd, rather than relying on the running
                    // position, skips anything left after the value.
                    position = pairEnd;
                }
                position = setEnd;
            }
            return result;
        }

        /// <summary>Checks the tag, reads the length; returns the end of the content and leaves position at its start.</summary>
        private static int ReadHeader(byte[] der, ref int position, byte expectedTag)
        {
            // A wrong tag throws FormatException, so each Find method throws, rather than
            // returning null, on a subject it cannot walk.
            if (der[position] != expectedTag) throw new FormatException($"Unexpected tag {der[position]:X2} in the certificate subject");
            position++;
            // In short form the byte is the length itself: "31 0B" gives 11 content bytes.
            int length = der[position++];
            if (length > 0x80)
            {
                // In long form the low seven bits count the big-endian length bytes that follow:
                // "82 01 0A" gives two bytes and a length of 266.
                var count = length & 0x7F;
                length = 0;
                for (var i = 0; i < count; i++) length = length << 8 | der[position++];
            }
            return position + length;
        }

        private static string DecodeOid(byte[] der, int start, int end)
        {
            // The first byte packs two arcs as 40 × first + second; later arcs are base-128 with
            // the high bit meaning more bytes follow: "2A 85 03" gives 42 → "1.2", then 0x85 holds
            // 5 and continues, then 0x03 gives 5 × 128 + 3 = 643, so "1.2.643".
            var parts = new List<string> {(der[start] / 40).ToString(), (der[start] % 40).ToString()};
            long value = 0;
            for (var i = start + 1; i < end; i++)
            {
                value = value << 7 | (long)(der[i] & 0x7F);
                if ((der[i] & 0x80) != 0) continue;
                parts.Add(value.ToString());
                value = 0;
            }
            return string.Join(".", parts);
        }

        private static string DecodeString(byte tag, byte[] der, int start, int length)
        {
            switch (tag)
            {
                // BMPString is UTF-16 big-endian and UTF8String is UTF-8; any other tag, such as
                // PrintableString, falls to the default.
                case 0x1E: return Encoding.BigEndianUnicode.GetString(der, start, length);
                case 0x0C: return Encoding.UTF8.GetString(der, start, length);
                default: return Encoding.GetEncoding(28591).GetString(der, start, length);
            }
        }
    }

    public interface ICertificateText
    {
        string GetOrganizationInfo(Cert certificate);
        string GetOrganizationInfoWithValidTo(Cert certificate);
        string GetValidToText(DateTime now, DateTime validTo);
    }

    /// <summary>Texts about a certificate for the user.</summary>
    public class CertificateText : ICertificateText
    {
        private readonly ICertificateHelper helper;

        public CertificateText(ICertificateHelper helper)
        {
            this.helper = helper ?? throw new ArgumentNullException(nameof(helper));
        }

        /// <summary>"Org name (INN-KPP), owner".</summary>
        public string GetOrganizationInfo(Cert certificate)
        {
            var org = helper.FindOrgName(certificate);
            var innKpp = helper.FindInnKpp(certificate);
            var fio = helper.FindFIO(certificate);
            // With no organization name the text starts empty; the final Trim then removes the
            // leading space before "(".
            var builder = new StringBuilder(org ?? "");
            // The INN/KPP text is whatever InnKpp's string form gives.
            if (innKpp != null) builder.Append(" (").Append(innKpp).Append(")");
            // The owner is left out when the name matches the organization, as when both fall back
            // to the same common name.
            if (!string.IsNullOrEmpty(fio) && fio != org) builder.Append(", ").Append(fio);
            return builder.ToString().Trim();
        }

        public string GetOrganizationInfoWithValidTo(Cert certificate) =>
            GetOrganizationInfo(certificate) + ", " + GetValidToText(DateTime.Now, certificate.ValidTo);

        public string GetValidToText(DateTime now, DateTime validTo)
        {
            var date = validTo.ToString("d MMMM yyyy 'г.'", RussianEncodings.CultureInfo);
            // Full date-times are compared: a validTo equal to now still reads "действителен до"
            // (valid until), and only a past one reads "истёк" (expired).
            return validTo < now ? "истёк " + date : "действителен до " + date;
        }
    }

    /// <summary>
    /// Shows a certificate. Windows shows its own certificate dialog; Mono has none, so this shows the certificate's
    /// fields in a plain WinForms dialog.
    /// </summary>
    public class CertificateViewer
    {
        public void Show(Cert certificate, IWin32Window owner, string title) => Show(certificate.GetX509Certificate(), owner, title);

        public void Show(X509Certificate certificate, IWin32Window owner, string title)
        {
            var x509 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
            var text = new StringBuilder()
                .AppendLine("Владелец: " + x509.Subject)
                .AppendLine("Издатель: " + x509.Issuer)
                .AppendLine("Серийный номер: " + x509.SerialNumber)
                .AppendLine("Действителен с " + x509.NotBefore.ToString("d", RussianEncodings.CultureInfo) + " по " + x509.NotAfter.ToString("d", RussianEncodings.CultureInfo))
                .AppendLine("Отпечаток: " + x509.Thumbprint)
                .ToString();
            // The using block disposes the dialog once ShowDialog returns; CenterParent places it
            // over the owner.
            using (var form = new Form {Text = title, Width = 560, Height = 260, StartPosition = FormStartPosition.CenterParent})
            {
                // A read-only multiline text box fills the dialog so that the fields can be
                // selected and copied.
                form.Controls.Add(new TextBox {Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Text = text, ScrollBars = ScrollBars.Vertical});
                form.ShowDialog(owner);
            }
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Certificate.Tools
{
    /// <summary>Finds certificates of the current user by serial number or thumbprint.</summary>
    public interface IX509CertificateRetriever
    {
        X509Certificate2 Find(string serialNumberOrThumbprint);
        X509Certificate2[] GetAll();
        /// <summary>The first certificate of the user's stores with one of the serial numbers; null when none.</summary>
        X509Certificate2 FindCertificateInStoreBySerialNumber(string[] serialNumbers);
    }

    public class X509CertificateRetriever : IX509CertificateRetriever
    {
        public X509Certificate2[] GetAll()
        {
            // Only the current user's personal (My) store is read, and it is opened read-only.
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                return store.Certificates.Cast<X509Certificate2>().ToArray();
            }
        }

        public X509Certificate2 FindCertificateInStoreBySerialNumber(string[] serialNumbers)
        {
            var all = GetAll();
            // Serials are tried in the order given, so an earlier serial wins even when a later
            // one matches a certificate that comes first in the store; case is ignored.
            foreach (var serial in serialNumbers)
            {
                var found = all.FirstOrDefault(c => string.Equals(c.SerialNumber, serial, StringComparison.OrdinalIgnoreCase));
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// One string is matched against both the serial number and the thumbprint, ignoring case;
        /// the first store certificate that matches either is returned, otherwise null.
        /// </summary>
        public X509Certificate2 Find(string serialNumberOrThumbprint) =>
            GetAll().FirstOrDefault(c => string.Equals(c.SerialNumber, serialNumberOrThumbprint, StringComparison.OrdinalIgnoreCase)
                                         || string.Equals(c.Thumbprint, serialNumberOrThumbprint, StringComparison.OrdinalIgnoreCase));
    }
}
