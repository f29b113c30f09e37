/*
 * Checks the certificate of each given account and builds a Russian-language problem report.
 * Validate asks the injected validator for each account's certificate status and describes the
 * certificate through a CertificatePresentation and the certificate text helper. It appends one
 * line per problem under a fixed header, and only a non-null result means something needs the
 * user's attention.
 */
using System.Collections.Generic;
using System.Text;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using TelnoVik.LIT.ReportsSender.Gui.CertificateForm;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    internal class AccountValidator
    {
        #region Constructors
        /// <summary>
        /// Dependencies are stored without null checks, so a null one fails only when Validate
        /// first uses it.
        /// </summary>
        public AccountValidator(ICertificateHelper certificateHelper, ICertificateText certificateText, IAccountCertificateValidator accountCertificateValidator)
        {
            this.certificateHelper = certificateHelper;
            this.certificateText = certificateText;
            this.accountCertificateValidator = accountCertificateValidator;
        }
        #endregion // Constructors

        #region Methods
        [CanBeNull]
        internal string Validate([NotNull] IEnumerable<IAccount> activeAccounts)
        {
            var sb = new StringBuilder();
            sb.Append(Header);

            var hasError = false;

            // Each account must be an IServerAccount or the cast throws. Statuses other than the
            // three handled cases add nothing to the report.
            foreach (var account in activeAccounts)
            {
                var certificate = ((IServerAccount)account).Certificate;
                var certPresentation = new CertificatePresentation(certificateHelper, certificateText, certificate, true);
                switch (accountCertificateValidator.GetAccountCertificateStatus(account))
                {
                    case AccountCertificateValidator.CertificateStatus.NotFound:
                        // Each problem line starts with a newline so that it sits on its own line
                        // below the header and below earlier problems.
                        sb.Append("\nСертификат пользователя \"" + account.Title + "\" (" + certPresentation.FIO + ", " + certPresentation.SerialNumber + ") не найден среди личных сертификатов");
                        hasError = true;
                        break;
                    case AccountCertificateValidator.CertificateStatus.NotUniqueLocated:
                        sb.Append("\nСреди личных сертификатов встречается два сертификата с именем \"" + account.Title + "\" (cертификат пользователя \"" + certPresentation.FIO + "\")");
                        hasError = true;
                        break;
                    case AccountCertificateValidator.CertificateStatus.OutOfDate:
                        sb.Append("\nСрок действия сертификата \"" + certificateText.GetOrganizationInfoWithValidTo(certificate) + "\" для пользователя \"" + account.Title + "\" уже истёк или ещё не наступил.");
                        hasError = true;
                        break;
                }
            }
            // The header is never returned alone: with no problems, or with an empty sequence, the
            // result is null.
            return hasError ? sb.ToString() : null;
        }
        #endregion // Methods

        #region Fields
        private readonly ICertificateHelper certificateHelper;
        private readonly ICertificateText certificateText;
        private readonly IAccountCertificateValidator accountCertificateValidator;
        #endregion // Fields

        #region Constants
        private const string Header = "При проверке сертификатов пользователей были выявлены следующие проблемы:";
        #endregion // Constants
    }
}
