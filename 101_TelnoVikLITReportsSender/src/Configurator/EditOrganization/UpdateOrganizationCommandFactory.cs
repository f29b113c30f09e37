/*
 * Decides whether an organization edit needs saving by comparing the models from before and after
 * the edit, and if so builds an UpdateOrganizationCommand. Five aspects are compared: warrant
 * info, signing certificate, PFR, FSS and SFR info, each with static object.Equals, so two nulls
 * count as equal and a null against a value counts as changed. Any single difference is enough to
 * build a command. The injected factories and services are not used here. They are passed on
 * unchanged into each command. When nothing differs the result is null, and the caller treats that
 * as nothing to save.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Organizations;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class UpdateOrganizationCommandFactory : IUpdateOrganizationCommandFactory
    {
        /// <summary>
        /// Every dependency is checked for null here, so a missing one fails when this factory is
        /// built, not when a command runs.
        /// </summary>
        public UpdateOrganizationCommandFactory(
            [NotNull] ISessionContainerFactory sessionContainerFactory,
            [NotNull] IWarrantDBCacheItemFactory warrantDbCacheItemFactory,
            [NotNull] IOrganizationMetricsSender organizationMetricsSender,
            [NotNull] IKELiteApiClientFactory keLiteApiClientFactory,
            [NotNull] IFssRequisitesFactory fssRequisitesFactory,
            [NotNull] IPfrRequisitesFactory pfrRequisitesFactory,
            [NotNull] ISfrRequisitesFactory sfrRequisitesFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.warrantDbCacheItemFactory = warrantDbCacheItemFactory ?? throw new ArgumentNullException(nameof(warrantDbCacheItemFactory));
            this.organizationMetricsSender = organizationMetricsSender ?? throw new ArgumentNullException(nameof(organizationMetricsSender));
            this.keLiteApiClientFactory = keLiteApiClientFactory ?? throw new ArgumentNullException(nameof(keLiteApiClientFactory));
            this.fssRequisitesFactory = fssRequisitesFactory ?? throw new ArgumentNullException(nameof(fssRequisitesFactory));
            this.pfrRequisitesFactory = pfrRequisitesFactory ?? throw new ArgumentNullException(nameof(pfrRequisitesFactory));
            this.sfrRequisitesFactory = sfrRequisitesFactory ?? throw new ArgumentNullException(nameof(sfrRequisitesFactory));
        }

        /// <summary>
        /// Returns null when all five comparisons report no change. If, for example, only the FSS
        /// info differs, a command is built with the FSS flag true and the PFR, certificate and SFR
        /// flags false.
        /// </summary>
        [CanBeNull]
        public UpdateOrganizationCommand Create(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModelAfter, Guid? eventId)
        {
            var fnsInfoHasBeenChanged = FnsInfoHasBeenChanged(organizationModelBefore, organizationModelAfter);
            var signCertificateHasBeenChanged = SignCertificateHasBeenChanged(organizationModelBefore, organizationModelAfter);
            var pfrInfoHasBeenChanged = PfrInfoHasBeenChanged(organizationModelBefore, organizationModelAfter);
            var fssInfoHasBeenChanged = FssInfoHasBeenChanged(organizationModelBefore, organizationModelAfter);
            var sfrInfoHasBeenChanged = SfrInfoHasBeenChanged(organizationModelBefore, organizationModelAfter);
            // The FNS result only decides whether a command is built. It is not passed as a flag,
            // because the command receives the whole edited model instead.
            if (fnsInfoHasBeenChanged || pfrInfoHasBeenChanged || signCertificateHasBeenChanged || fssInfoHasBeenChanged || sfrInfoHasBeenChanged)
            {
                return new UpdateOrganizationCommand(
                    organizationModelAfter,
                    pfrInfoHasBeenChanged,
                    fssInfoHasBeenChanged,
                    signCertificateHasBeenChanged,
                    sfrInfoHasBeenChanged,
                    sessionContainerFactory,
                    warrantDbCacheItemFactory,
                    keLiteApiClientFactory,
                    organizationMetricsSender,
                    pfrRequisitesFactory,
                    fssRequisitesFactory,
                    sfrRequisitesFactory,
                    eventId);
            }

            return null;
        }

        /// <summary>
        /// FNS change is measured on the model's WarrantInfo, not on any field of the Organization.
        /// </summary>
        private bool FnsInfoHasBeenChanged(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModel)
        {
            var warrantInfoBefore = organizationModelBefore.WarrantInfo;
            var warrantInfo = organizationModel.WarrantInfo;
            return !Equals(warrantInfoBefore, warrantInfo);
        }

        private bool SignCertificateHasBeenChanged(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModel)
        {
            // Compares the certificates through object.Equals, so the certificate type's own
            // Equals decides whether it changed.
            return !Equals(organizationModelBefore.Organization.SignCertificate, organizationModel.Organization.SignCertificate);
        }

        private bool PfrInfoHasBeenChanged(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModel)
        {
            var pfrBefore = organizationModelBefore.Organization.PfrInfo;
            var pfr = organizationModel.Organization.PfrInfo;
            // PFR info is treated as changed when the earlier PFR info exists and
            // PfrRegistrationReason.OrganizationIsBlocked reports true for its registration
            // reason. In that case a command is produced even if before and after are equal, and
            // with a null earlier value this part is false.
            var tryingToDeletePfrRequisites = pfrBefore != null && PfrRegistrationReason.OrganizationIsBlocked(pfrBefore.WhyNeedsRegistration);
            return !Equals(pfrBefore, pfr) || tryingToDeletePfrRequisites;
        }

        private bool FssInfoHasBeenChanged(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModel)
        {
            var fssBefore = organizationModelBefore.Organization.FssInfo;
            var fss = organizationModel.Organization.FssInfo;
            return !Equals(fssBefore, fss);
        }

        private bool SfrInfoHasBeenChanged(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModelAfter)
        {
            var sfrBefore = organizationModelBefore.Organization.SfrInfo;
            var sfr = organizationModelAfter.Organization.SfrInfo;
            return !Equals(sfrBefore, sfr);
        }

        /// <summary>
        /// These fields are held only so they can be passed to each UpdateOrganizationCommand that
        /// Create builds.
        /// </summary>
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IWarrantDBCacheItemFactory warrantDbCacheItemFactory;
        private readonly IOrganizationMetricsSender organizationMetricsSender;
        private readonly IKELiteApiClientFactory keLiteApiClientFactory;
        private readonly IFssRequisitesFactory fssRequisitesFactory;
        private readonly IPfrRequisitesFactory pfrRequisitesFactory;
        private readonly ISfrRequisitesFactory sfrRequisitesFactory;
    }
}
