/*
 * Filters certificates by running a list of checks in the order they were added, each returning
 * null or an empty string when the certificate passes and a message when it fails. The constructor
 * registers the private-key check and the INN check, and subclasses append further checks through
 * AddFilterCondition. Filter keeps a certificate only when GetMismatchDescriptions returns no
 * messages, and it logs and drops any certificate whose checks throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;

namespace TelnoVik.LIT.ReportsSender.Gui.CertificateForm
{
    public class CertificatesFiltrator : ICertificatesFiltrator
    {
        public CertificatesFiltrator([NotNull] ICertificateHelper certificateHelper)
        {
            if (certificateHelper == null)
                throw new ArgumentNullException("certificateHelper");
            this.certificateHelper = certificateHelper;
            filterConditions = new List<Func<Certificate, string>>();
            AddFilterCondition(HasPrivateKey);
            AddFilterCondition(ContainsInn);
        }

        public IEnumerable<Certificate> Filter(IEnumerable<Certificate> certificates)
        {
            if (certificates == null)
                throw new ArgumentNullException("certificates");
            // Where is lazy, so the checks run, and any errors are logged, only when the result is
            // enumerated, and again on each enumeration.
            return certificates.Where(certificate =>
                {
                    try
                    {
                        return IsMatched(certificate);
                    }
                    catch (Exception e)
                    {
                        log.Error(string.Format("Ошибка при получении полей сертификата {0}", certificate), e);
                        return false;
                    }
                });
        }

        public List<string> GetMismatchDescriptions(Certificate certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            // Every condition runs without short-circuiting, so a certificate lacking both a key
            // and an INN yields two messages in registration order; unlike Filter, exceptions from
            // a check reach the caller.
            return filterConditions.Select(filterCondition => filterCondition(certificate)).Where(mismatchDescription => !string.IsNullOrEmpty(mismatchDescription)).ToList();
        }

        protected void AddFilterCondition(Func<Certificate, string> condition)
        {
            filterConditions.Add(condition);
        }

        private bool IsMatched(Certificate certificate)
        {
            return GetMismatchDescriptions(certificate).Count == 0;
        }

        private string HasPrivateKey(Certificate certificate)
        {
            if (certificate.HasPrivateKey())
                return null;
            return NoPrivateKeyMessage;
        }

        private string ContainsInn(Certificate certificate)
        {
            // Any non-empty INN passes here; its value is compared only by subclass checks.
            if (!string.IsNullOrEmpty(certificateHelper.FindInn(certificate)))
                return null;
            return NoInnMessage;
        }

        private static readonly ILog log = LogManager.GetLogger("");
        private const string NoPrivateKeyMessage = "Отсутствует закрытый ключ.";
        private const string NoInnMessage = "Отсутствует ИНН в сертификате.";
        protected readonly ICertificateHelper certificateHelper;
        private readonly List<Func<Certificate, string>> filterConditions;
    }
}
