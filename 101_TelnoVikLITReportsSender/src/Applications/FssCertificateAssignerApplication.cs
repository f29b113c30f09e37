/*
 * Assigns FSS certificates to organizations of active accounts without showing a form, logging
 * each stage. Active accounts are loaded through AccountUtility. Then, inside one committed
 * session container, FssCertificateAssigner is built from that container's NHibernate service, FSS
 * subject manager and organizations manager. It runs against a CertificatesStore and the number of
 * assigned organizations and each assignment are logged.
 */
using System.Windows.Forms;

using log4net;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Service.Manager.Fss;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public class FssCertificateAssignerApplication : Application
    {
        public override bool ShowForm(string[] args, Form parent)
        {
            log.Info("Запуск автоматической привязки  сертификатов ФСС для активных УЗ.");

            log.Debug("  Загрузка организаций активных УЗ...");
            var sessionContainerFactory = KEContainer.Instance.Get<ISessionContainerFactory>();
            // Accounts are loaded through the factory before the session container is opened, not
            // through the container.
            var activeAccounts = new AccountUtility(sessionContainerFactory).GetActiveAccounts();
            log.Debug($"  Загружено {activeAccounts.Length} активных УЗ.");

            // The container is disposed when this block ends, after the results are logged; the
            // managers taken from it are used only inside.
            using(var commitedContainer = sessionContainerFactory.GetSessionCommitedContainer(false))
            {
                var fssSubjectManager = commitedContainer.Get<IFssSubjectManager>();
                var nhibernateService = commitedContainer.Get<INHibernateService>();
                var organizationsManager = commitedContainer.Get<IOrganizationsManager>();
                var certificatesAssigner = new FssCertificateAssigner(nhibernateService, fssSubjectManager, organizationsManager);
                log.Debug("  Запуск алгоритма привязки сертификатов...");
                var assignedOrganizations = certificatesAssigner.AssignCertificates(activeAccounts, new CertificatesStore());

                log.Info($"  У {assignedOrganizations.Count} организаций были прописаны сертификаты ФСС");
                LogAssignedOrganizations(assignedOrganizations);
            }

            return true;
        }

        /// <summary>
        /// Writes one line per organization: its InnKpp key, the tag in brackets (empty when the
        /// tag is null) and the certificate.
        /// </summary>
        private void LogAssignedOrganizations(System.Collections.Generic.Dictionary<TelnoVik.LIT.KELite.Tools.InnKpp, FssCertificateAssigner.CertificateTag> assignedOrganizations)
        {
            foreach(var assignedOrganization in assignedOrganizations)
                log.Info($"    {assignedOrganization.Key}: [{assignedOrganization.Value.Tag ?? ""}] сертификат {assignedOrganization.Value.Certificate}");
        }

        private static readonly ILog log = LogManager.GetLogger("Command");
    }
}
