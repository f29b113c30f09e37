// TelnoVik.LIT.KELite.Core.Tool: whether an account can sign: its certificate must be among the user's personal
// certificates, only once under its name, and valid today.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools.Certificate.Tools;

namespace TelnoVik.LIT.KELite.Core.Tool
{
    public interface IAccountCertificateValidator
    {
        AccountCertificateValidator.CertificateStatus GetAccountCertificateStatus(IAccount account);
    }

    public class AccountCertificateValidator : IAccountCertificateValidator
    {
        public enum CertificateStatus
        {
            Valid,
            /// <summary>Not among the personal certificates (or without its private key).</summary>
            NotFound,
            /// <summary>Another personal certificate has the same name, so it can't be told by name.</summary>
            NotUniqueLocated,
            /// <summary>Expired or not valid yet.</summary>
            OutOfDate
        }

        private readonly IX509CertificateRetriever certificateRetriever;

        public AccountCertificateValidator() : this(new X509CertificateRetriever())
        {
        }

        public AccountCertificateValidator(IX509CertificateRetriever certificateRetriever)
        {
            this.certificateRetriever = certificateRetriever ?? throw new ArgumentNullException(nameof(certificateRetriever));
        }

        public CertificateStatus GetAccountCertificateStatus(IAccount account)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            var certificate = account.Certificate;
            if (certificate == null || !certificate.HasPrivateKey())
                return CertificateStatus.NotFound;
            var sameName = certificateRetriever.GetAll().Count(c => string.Equals(c.Subject, certificate.Subject, StringComparison.OrdinalIgnoreCase));
            if (sameName > 1)
                return CertificateStatus.NotUniqueLocated;
            var now = DateTime.Now;
            if (now < certificate.ValidFrom || now > certificate.ValidTo)
                return CertificateStatus.OutOfDate;
            return CertificateStatus.Valid;
        }
    }
}
