/*
 * Saves an edited organization as a single command with progress text: it first sends the chosen
 * requisites to the server API, then writes the warrant setting, PFR, SFR, signing certificate and
 * FSS data locally, and finally reports a change metric. The steps run in a fixed order inside
 * ExecuteInternal, and each local step opens and disposes its own session container, so they share
 * no session. An exception from any step propagates out and skips the steps after it, while the
 * earlier ones have already taken effect. Flags given at construction decide which optional steps
 * run; the result is the model's organization.
 */
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Organizations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.Registration;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class UpdateOrganizationCommand : CommandWithResult<IOrganizationPresentation>
    {
        /// <summary>
        /// The API client factory, the metrics sender and the three requisites factories are
        /// checked for null here and fail fast with ArgumentNullException; the other dependencies
        /// are stored as given. eventId may be null, which turns metric sending off.
        /// </summary>
        public UpdateOrganizationCommand(IEditOrganizationModel organizationModel,
                                         bool savePfrInfo,
                                         bool saveFssInfo,
                                         bool saveSignCertificate,
                                         bool saveSfrInfo,
                                         ISessionContainerFactory sessionContainerFactory,
                                         IWarrantDBCacheItemFactory warrantDBCacheItemFactory,
                                         [NotNull] IKELiteApiClientFactory keLiteApiClientFactory,
                                         [NotNull] IOrganizationMetricsSender organizationMetricsSender,
                                         [NotNull] IPfrRequisitesFactory pfrRequisitesFactory,
                                         [NotNull] IFssRequisitesFactory fssRequisitesFactory,
                                         [NotNull] ISfrRequisitesFactory sfrRequisitesFactory,
                                         Guid? eventId)
            : base("Сохранение информации об организации")
        {
            this.organizationModel = organizationModel;
            this.savePfrInfo = savePfrInfo;
            this.saveFssInfo = saveFssInfo;
            this.saveSignCertificate = saveSignCertificate;
            this.saveSfrInfo = saveSfrInfo;
            this.sessionContainerFactory = sessionContainerFactory;
            this.warrantDBCacheItemFactory = warrantDBCacheItemFactory;
            this.keLiteApiClientFactory = keLiteApiClientFactory ?? throw new ArgumentNullException(nameof(keLiteApiClientFactory));
            this.organizationMetricsSender = organizationMetricsSender ?? throw new ArgumentNullException(nameof(organizationMetricsSender));
            this.pfrRequisitesFactory = pfrRequisitesFactory ?? throw new ArgumentNullException(nameof(pfrRequisitesFactory));
            this.fssRequisitesFactory = fssRequisitesFactory ?? throw new ArgumentNullException(nameof(fssRequisitesFactory));
            this.sfrRequisitesFactory = sfrRequisitesFactory ?? throw new ArgumentNullException(nameof(sfrRequisitesFactory));
            this.eventId = eventId;
        }

        protected override IOrganizationPresentation ExecuteInternal()
        {
            // The progress text is changed before each step, so the shown text names the step
            // currently running.
            ChangeText("Отправка данных на сервер");
            SendNewRequisites();

            ChangeText("Сохранение ФНС информации");
            SaveFns();

            if(savePfrInfo)
            {
                ChangeText("Сохранение ПФР информации");
                SavePfr();
            }

            if(saveSfrInfo)
            {
                ChangeText("Сохранение СФР информации");
                SaveSfr();
            }

            if(saveSignCertificate)
            {
                ChangeText("Сохранение сертификата организации");
                SaveSignCertificate();
            }

            // FSS data is written locally on every run whatever saveFssInfo says; that flag only
            // controls whether FSS requisites go to the server.
            ChangeText("Сохранение ФСС информации");
            SaveFss();

            // Metrics go last, after all local saves, and read the organization back from the
            // account's FnsOrganizations collection.
            SendMetrics();

            return organizationModel.Organization;
        }

        private void SendNewRequisites()
        {
            // Nothing is sent when none of the FSS, PFR or SFR flags is set; otherwise one request
            // carries only the parts whose flag is set.
            if(!saveFssInfo && !savePfrInfo && !saveSfrInfo)
                return;

            IAccount account = organizationModel.Organization.Account;

            var fssInfo = organizationModel.Organization.FssInfo;
            var pfrInfo = organizationModel.Organization.PfrInfo;
            var sfrInfo = organizationModel.Organization.SfrInfo;

            var client = keLiteApiClientFactory.CreateFor(account)
                                               .V1.OrganizationsClient;

            var organizationDto = new Kontur.KELite.Api.Client.V1.Organizations.POCOs.OrganizationDto();
            if (saveFssInfo)
            {
                // FSS and SFR requisites are built even when their info is null, passing nulls
                // through, e.g. missing FssInfo gives Create(null, null).
                organizationDto.FssRequisites = fssRequisitesFactory.Create(fssInfo?.RegNumber, fssInfo?.Certificate);
            }

            // PFR requisites also need PfrInfo; without it the DTO's PfrRequisites is left unset
            // even when savePfrInfo is true.
            if (savePfrInfo && pfrInfo != null)
            {
                organizationDto.PfrRequisites = pfrRequisitesFactory.Create(pfrInfo.UpfrCode, pfrInfo.RegNumbers, pfrInfo.ChiefCertificate);
            }

            if (saveSfrInfo)
            {
                organizationDto.SfrRequisites = sfrRequisitesFactory.Create(sfrInfo?.Certificate);
            }

            // The change is addressed by the account key and the organization's OrgId.
            client.ChangeOrganization(account.GetAccountKey(), organizationModel.Organization.OrgId, organizationDto);
        }

        private void SendMetrics()
        {
            var organization = organizationModel.Organization;
            var apiAccount = organization.Account;
            var apiOrganization = apiAccount.FnsOrganizations.Get(organization.OrgId);
            // Metrics are only submitted when an event id was supplied; the organization lookup
            // above runs either way.
            if (eventId != null)
            {
                organizationMetricsSender.SubmitOrganizationChangedEvent(apiOrganization, eventId.Value);
            }
        }

        private void SaveFns()
        {
            using(ISessionContainer sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var organization = organizationModel.Organization;
                // The warrant is keyed by the organization object taken from the account's
                // FnsOrganizations by OrgId, not by the presentation itself.
                var organizationLocal = organization.Account.FnsOrganizations.Get(organization.OrgId);

                var warrantManager = sessionContainer.Get<IWarrantManager>();
                var warrantInfo = organizationModel.WarrantInfo;
                NeedWarrantState needWarrantState = warrantInfo.NeedWarrantState;
                byte[] warrantContent = warrantInfo.WarrantContent;
                // Maps the form's warrant choice onto the local store: No saves a record flagged
                // false with no content, Yes saves a record flagged true with the content, Server
                // deletes any local record. Any other enum value throws.
                switch(needWarrantState)
                {
                case NeedWarrantState.No:
                    warrantManager.SaveWarrantInfoLocal(warrantDBCacheItemFactory.Create(organizationLocal, false, null));
                    break;
                case NeedWarrantState.Yes:
                    // Yes without content is rejected before anything is saved locally, stopping
                    // the command after the server request has already gone out.
                    if(warrantContent == null)
                        throw new Exception("Недопустимо пустое содержимое доверенности в режиме \"Нужна\".");
                    warrantManager.SaveWarrantInfoLocal(warrantDBCacheItemFactory.Create(organizationLocal, true, warrantContent));
                    break;
                case NeedWarrantState.Server:
                    warrantManager.RemoveIfExists(organizationLocal);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(needWarrantState));
                }
            }
        }

        private void SavePfr()
        {
            var organization = organizationModel.Organization;
            var pfrInfo = organization.PfrInfo;
            // Without PFR info this step does nothing, even when savePfrInfo is set.
            if(pfrInfo != null)
            {
                using(ISessionContainer sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
                {
                    // Builds the registration data from the edited values first, then finds the
                    // stored PFR organization by account and OrganizationId, updates it from that
                    // data and writes it back into the account's PfrOrganizations.
                    var newOrganization = Create(organization, pfrInfo);

                    IAccount apiAccount = organization.Account;
                    IPFRSubjectManager pfrSubjectManager = sessionContainer.Get<IPFRSubjectManager>();
                    PFROrganization pfrOrganization = pfrSubjectManager.FindPfrOrganization(apiAccount, pfrInfo.OrganizationId);
                    pfrSubjectManager.UpdatePfrOrganization(pfrOrganization, newOrganization);
                    INHibernateService nhibernateService = sessionContainer.Get<INHibernateService>();
                    apiAccount.PfrOrganizations.AddOrUpdate(nhibernateService, apiAccount, pfrOrganization);
                }
            }
        }

        /// <summary>
        /// Assembles PFR registration data from the organization's INN, KPP and title plus its PFR
        /// info; the chief certificate is serialized only when present, and a missing agreement
        /// date is replaced by the current local time.
        /// </summary>
        private KELite.Core.Data.DocumentCirculations.PFRReport.Registration.Organization Create(IOrganizationPresentation organization, OrganizationPfrInfo pfrInfo)
        {
            return new KELite.Core.Data.DocumentCirculations.PFRReport.Registration.Organization
                {
                    OrganizationId = pfrInfo.OrganizationId,
                    Inn = organization.Inn,
                    Kpp = organization.Kpp,
                    OrganizationName = organization.Title,
                    DataFromAgreement = new DataFromAgreement
                        {
                            RegNumbers = pfrInfo.RegNumbers,
                            UpfrCode = pfrInfo.UpfrCode,
                            ChiefCertificate = pfrInfo.ChiefCertificate?.Serialize(),
                            AgreementDate = pfrInfo.AgreementDate ?? DateTime.Now,
                            AgreementNumber = pfrInfo.AgreementNumber
                        }
                };
        }

        private void SaveSfr()
        {
            using(ISessionContainer sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var organization = organizationModel.Organization;
                var sfrInfo = organization.SfrInfo;
                var sfrSubjectManager = sessionContainer.Get<ISfrSubjectManager>();
                var organizationsManager = sessionContainer.Get<IOrganizationsManager>();
                // Loads the stored organization by OrgInternalId so the change is made on the
                // persisted entity, then passes the SFR certificate, which is null when there is
                // no SfrInfo.
                var organizationInternal = organizationsManager.GetOrganization(organization.OrgInternalId);
                sfrSubjectManager.ChangeSfrOrganizationCertificate(organizationInternal, sfrInfo?.Certificate);
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                var account = organizationInternal.GetAccount();
                // Re-registers the changed entity in its account's FnsOrganizations using this
                // container's NHibernate service.
                account.FnsOrganizations.AddOrUpdate(nhibernateService, account, organizationInternal);
            }
        }

        private void SaveFss()
        {
            using(ISessionContainer sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var organization = organizationModel.Organization;
                var fssInfo = organization.FssInfo;
                var fssSubjectManager = sessionContainer.Get<IFssSubjectManager>();
                var organizationsManager = sessionContainer.Get<IOrganizationsManager>();
                var organizationInternal = organizationsManager.GetOrganization(organization.OrgInternalId);
                // Registration number and certificate are passed as null when FssInfo is absent.
                fssSubjectManager.UpdateOrganizationFssInformation(organizationInternal, fssInfo?.RegNumber, fssInfo?.Certificate);
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                var account = organizationInternal.GetAccount();
                account.FnsOrganizations.AddOrUpdate(nhibernateService, account, organizationInternal);
            }
        }

        private void SaveSignCertificate()
        {
            var organization = organizationModel.Organization;
            // No certificate on the presentation means nothing is saved, even with
            // saveSignCertificate set.
            if(organization.SignCertificate == null)
                return;
            IAccount account = organization.Account;
            using(ISessionContainer sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
                sessionContainer.Get<ISignCertificateSaver>().Save(organization.OrgInternalId, organization.SignCertificate, account);
        }

        /// <summary>
        /// These fields are set once in the constructor and only read afterwards.
        /// </summary>
        private readonly IEditOrganizationModel organizationModel;
        private readonly bool savePfrInfo;
        private readonly bool saveFssInfo;
        private readonly bool saveSignCertificate;
        private readonly bool saveSfrInfo;
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IWarrantDBCacheItemFactory warrantDBCacheItemFactory;
        private readonly IKELiteApiClientFactory keLiteApiClientFactory;
        private readonly IOrganizationMetricsSender organizationMetricsSender;
        private readonly IPfrRequisitesFactory pfrRequisitesFactory;
        private readonly IFssRequisitesFactory fssRequisitesFactory;
        private readonly ISfrRequisitesFactory sfrRequisitesFactory;
        private readonly Guid? eventId;
    }
}
