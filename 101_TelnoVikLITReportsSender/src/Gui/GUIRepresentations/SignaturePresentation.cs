/*
 * Builds a one-line description of a signature from the signer's role and its certificate.
 * Bookkeeper and chief signatures name the insurer, a PFR representative names the PFR body, and
 * any other role throws. With a certificate, the kind is КЭП or ЭЦП depending on whether it is
 * qualified, and the owner's full name is appended. Without one, the kind defaults to ЭЦП and the
 * name is left out.
 */
using TelnoVik.LIT.DocumentCirculationsDescription;

using System;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using TelnoVik.LIT.ReportsSender.Gui.CertificateForm;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class SignaturePresentation
    {
        public SignaturePresentation(ISignature signature)
        {
            if (signature == null)
                throw new ArgumentNullException(nameof(signature));

            // The obsolete signature type property is the only one consulted for the role.
            if (SignatureTypes.PFRBookkeeper.Equals(signature.SignatureTypeObsolete) ||
                SignatureTypes.Chief.Equals(signature.SignatureTypeObsolete))
                subject = "страхователя";
            else if (SignatureTypes.PFRRepresentative.Equals(signature.SignatureTypeObsolete))
                subject = "органа ПФР";
            else
                throw new ArgumentOutOfRangeException("signature.SignatureType", "Неизвестный подписант");

            var certificateWrapper = signature.Certificate;

            // Returning here leaves signatureKind and certOwnerName null, which the description
            // replaces with "ЭЦП" and an empty name.
            if (certificateWrapper == null)
                return;

            var certificateHelper = new CertificateHelper();
            var certificateText = new CertificateText(certificateHelper);
            var certificate = certificateWrapper.GetX509Certificate();
            var certificatePresentation = new CertificatePresentation(certificateHelper, certificateText, certificate, true);

            // Qualified certificates get "КЭП"; every other certificate gets "ЭЦП".
            signatureKind = certificateHelper.IsQualifiedCertificate(certificate) ? "КЭП" : "ЭЦП";
            certOwnerName = certificatePresentation.FIO;
        }

        /// <summary>
        /// A qualified chief's certificate owned by "N" yields "КЭП представителя страхователя N".
        /// </summary>
        public string SignatureCertificateDescription =>
            $"{signatureKind ?? "ЭЦП"} представителя {subject} {certOwnerName}";

        private readonly string subject;
        private readonly string signatureKind;
        private readonly string certOwnerName;
    }
}
