/*
 * Adds a third check to the base filter: for certificates the helper classes as a legal entity or
 * individual businessman, the certificate's INN must equal the organization's INN or the main
 * organization's INN.
 */
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;

namespace TelnoVik.LIT.ReportsSender.Gui.CertificateForm
{
    public class InnCertificatesFiltrator : CertificatesFiltrator
    {
        public InnCertificatesFiltrator(ICertificateHelper certificateHelper, InnKpp mainOrgInnKpp, InnKpp organizationInnKpp)
            : base(certificateHelper)
        {
            this.mainOrgInnKpp = mainOrgInnKpp;
            this.organizationInnKpp = organizationInnKpp;
            AddFilterCondition(IsValidCertificate);
        }

        private string IsValidCertificate(Certificate certificate)
        {
            // Other certificate kinds pass this check, and so do certificates without an INN,
            // which the base class's INN check reports instead.
            if (!certificateHelper.IsLegalEntityOrIndividualBusinessman(certificate))
                return null;
            var inn = certificateHelper.FindInn(certificate);
            if (string.IsNullOrEmpty(inn))
                return null;
            // Example: with a certificate INN of 7701, an organization INN of 7702 and a
            // main-organization INN of 7701, the certificate passes; the message quotes only the
            // organization's INN.
            if (organizationInnKpp.Inn != inn && mainOrgInnKpp.Inn != inn)
                return string.Format(NotMatchedInnMessageFormat, inn, organizationInnKpp.Inn);
            return null;
        }

        private const string NotMatchedInnMessageFormat = "ИНН в сертификате ({0}) не совпадает с ИНН организации ({1}).";
        private readonly InnKpp mainOrgInnKpp;
        private readonly InnKpp organizationInnKpp;
    }
}
