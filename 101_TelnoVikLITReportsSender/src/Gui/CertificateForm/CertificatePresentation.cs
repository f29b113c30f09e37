/*
 * Holds one certificate's display values for the certificate list. The helper extracts the name,
 * organisation, INN-KPP and FSS registration number once, at construction, and the text helper
 * renders the expiry text. CompareTo gives a complete ordering of certificates. IsExpired, which
 * is evaluated on each read, drives the expired-last grouping in the column comparers.
 */
using System;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;

namespace TelnoVik.LIT.ReportsSender.Gui.CertificateForm
{
    public class CertificatePresentation : IComparable
    {
        /// <summary>
        /// Converts a framework X509Certificate through its raw bytes into the library's
        /// Certificate type and then chains to the main constructor.
        /// </summary>
        public CertificatePresentation(ICertificateHelper certificateHelper, ICertificateText certificateText, global::System.Security.Cryptography.X509Certificates.X509Certificate certificate, bool visible = true)
            : this(certificateHelper, certificateText, new Certificate(certificate.GetRawCertData()), visible)
        {}

        public CertificatePresentation(ICertificateHelper certificateHelper, ICertificateText certificateText, Certificate certificate, bool visible = true)
        {
            var innKpp = certificateHelper.FindInnKpp(certificate);
            FIO = certificateHelper.FindFIO(certificate);
            Certificate = certificate;
            OrgName = certificateHelper.FindOrgName(certificate);
            // When FindInnKpp finds nothing, InnKpp stays null rather than becoming an empty
            // string.
            InnKpp = innKpp?.ToShortString();
            FssRegnumber = certificateHelper.FindFssRegNumber(certificate);
            ValidTo= certificate.ValidTo;
            // The text is fixed relative to the construction time, unlike IsExpired. A long-lived
            // instance can therefore show text that is out of step with its expiry state.
            ValidToText = certificateText.GetValidToText(DateTime.Now, certificate.ValidTo);
            Visible = visible;
            SerialNumber = certificate.SerialNumber;
        }

        /// <summary>
        /// A null argument or an object of another type compares as smaller (returns 1). Otherwise
        /// unexpired certificates come first, then the order is by FIO without regard to case, then
        /// by earlier ValidTo, then by serial number without regard to case. Two certificates with
        /// equal FIO and ValidTo are therefore split by serial number.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as CertificatePresentation;
            if (other == null)
                return 1;

            if (IsExpired != other.IsExpired)
            {
                if (!IsExpired)
                    return -1;
                return 1;
            }
            var result = string.Compare(FIO, other.FIO, true, global::System.Globalization.CultureInfo.InvariantCulture);
            if (result != 0)
                return result;
            result = DateTime.Compare(ValidTo, other.ValidTo);
            if (result != 0)
                return result;
            result = string.Compare(SerialNumber, other.SerialNumber, true, global::System.Globalization.CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// Compared against the current clock on each read, so the same item moves from the
        /// unexpired group to the expired one once ValidTo passes. For example, a ValidTo of
        /// yesterday returns true.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                return ValidTo < DateTime.Now;
            }
        }

        public Certificate Certificate { get; }
        public string FIO { get; }
        public string OrgName { get; }
        public string InnKpp { get; }
        public string FssRegnumber { get; }
        public string ValidToText { get; }
        public DateTime ValidTo { get; }
        public bool Visible { get; }
        public readonly string SerialNumber;
    }
}
