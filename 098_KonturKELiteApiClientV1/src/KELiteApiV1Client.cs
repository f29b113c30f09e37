/*
 * Creates one client object per server controller and exposes each as a read-only property, all
 * sharing the same API proxy and service-description URI getter. Every controller client gets a
 * path prefix "v1/controllers/<rel>" from GetControllerRelsPath and appends its own suffix later,
 * such as "/get-timeouts", to find an endpoint in the service description. The external-services
 * client is the exception: it gets a fixed "v1/external-services" path and no proxy. The clients
 * are built once here and don't depend on each other, so the order of the assignments doesn't
 * matter.
 */
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.Accounts;
using Kontur.KELite.Api.Client.V1.AccessRights;
using Kontur.KELite.Api.Client.V1.CheckTasks;
using Kontur.KELite.Api.Client.V1.Certificates;
using Kontur.KELite.Api.Client.V1.ControllingUnits;
using Kontur.KELite.Api.Client.V1.DecryptedContents;
using Kontur.KELite.Api.Client.V1.Docflows;
using Kontur.KELite.Api.Client.V1.ExternalServices;
using Kontur.KELite.Api.Client.V1.KELiteWebEditorTimeouts;
using Kontur.KELite.Api.Client.V1.Drive;
using Kontur.KELite.Api.Client.V1.NeedUpdate;
using Kontur.KELite.Api.Client.V1.Opportunities;
using Kontur.KELite.Api.Client.V1.PortalUsers;
using Kontur.KELite.Api.Client.V1.PrintTasks;
using Kontur.KELite.Api.Client.V1.Organizations;
using Kontur.KELite.Api.Client.V1.Support;

namespace Kontur.KELite.Api.Client.V1
{
    public class KELiteApiV1Client : IKELiteApiV1Client
    {
        /// <summary>
        /// Does no null checks of its own. A null proxy or getter surfaces only where a sub-client
        /// checks it, as the controller clients in this document do by throwing
        /// ArgumentNullException from their constructors.
        /// </summary>
        public KELiteApiV1Client([NotNull] IApiClientProxy apiClientProxy, [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            // Uses a literal path outside the "v1/controllers" prefix and receives only the URI
            // getter, not the proxy.
            ExternalServicesClient = new ExternalServicesClient("v1/external-services", serviceDescriptionUriGetter);

            // Each line like this maps a controller rel to its prefix. For example,
            // "transactions-controller" becomes "v1/controllers/transactions-controller", to which
            // the client appends its endpoint suffix.
            TransactionsClient = new TransactionsClient(GetControllerRelsPath("transactions-controller"), apiClientProxy, serviceDescriptionUriGetter);
            OpportunitiesClient = new OpportunitiesClient(GetControllerRelsPath("opportunities-controller"), apiClientProxy, serviceDescriptionUriGetter);
            KELiteWebEditorTimeoutsClient = new KELiteWebEditorTimeoutsClient(GetControllerRelsPath("kelite-webeditor-timeouts-controller"), apiClientProxy, serviceDescriptionUriGetter);
            PrintTasksClient = new PrintTasksClient(GetControllerRelsPath("print-tasks-controller"), apiClientProxy, serviceDescriptionUriGetter);
            DocflowsClient = new DocflowsClient(GetControllerRelsPath("docflows-controller"), apiClientProxy, serviceDescriptionUriGetter);
            AccountsClient = new AccountsClient(GetControllerRelsPath("accounts-controller"), apiClientProxy, serviceDescriptionUriGetter);
            CheckTasksClient = new CheckTasksClient(GetControllerRelsPath("check-tasks-controller"), apiClientProxy, serviceDescriptionUriGetter);
            OrganizationsClient = new OrganizationsClient(GetControllerRelsPath("organizations-controller"), apiClientProxy, serviceDescriptionUriGetter);
            CertificatesClient = new CertificatesClient(GetControllerRelsPath("certificates-controller"), apiClientProxy, serviceDescriptionUriGetter);
            SupportClient = new SupportClient(GetControllerRelsPath("support-controller"), apiClientProxy, serviceDescriptionUriGetter);
            ControllingUnitsClient = new ControllingUnitsClient(GetControllerRelsPath("controlling-units-controller"), apiClientProxy, serviceDescriptionUriGetter);
            DriveInformationClient = new DriveInformationClient(GetControllerRelsPath("drive-information-controller"), apiClientProxy, serviceDescriptionUriGetter);
            DecryptedContentsClient = new DecryptedContentsClient(GetControllerRelsPath("decrypted-contents-controller"), apiClientProxy, serviceDescriptionUriGetter);
            AccessRightsClient = new AccessRightsClient(GetControllerRelsPath("access-rights-controller"), apiClientProxy, serviceDescriptionUriGetter);
            PortalUserClient = new PortalUserClient(GetControllerRelsPath("portal-user-controller"), apiClientProxy, serviceDescriptionUriGetter);
            DCMetaClient = new DCMetaClient(GetControllerRelsPath("dc-meta-controller"), apiClientProxy, serviceDescriptionUriGetter);
            NeedUpdateClient = new NeedUpdateClient(GetControllerRelsPath("need-update-controller"), apiClientProxy, serviceDescriptionUriGetter);
        }

        /// <summary>
        /// Properties have no setters, so each sub-client instance is fixed for the lifetime of
        /// this object.
        /// </summary>
        public IExternalServicesClient ExternalServicesClient { get; }

        public ITransactionsClient TransactionsClient { get; }
        public IOpportunitiesClient OpportunitiesClient { get; }
        public IKELiteWebEditorTimeoutsClient KELiteWebEditorTimeoutsClient { get; }
        public IPrintTasksClient PrintTasksClient { get; }
        public IDocflowsClient DocflowsClient { get; }
        public IAccountsClient AccountsClient { get; }
        public ICheckTasksClient CheckTasksClient { get; }
        public IOrganizationsClient OrganizationsClient { get; }
        public ICertificatesClient CertificatesClient { get; }
        public ISupportClient SupportClient { get; }
        public IControllingUnitsClient ControllingUnitsClient { get; }
        public IDriveInformationClient DriveInformationClient { get; }
        public IDecryptedContentsClient DecryptedContentsClient { get; }
        public IPortalUserClient PortalUserClient { get; }
        public IDCMetaClient DCMetaClient { get; }
        public IAccessRightsClient AccessRightsClient { get; }
        public INeedUpdateClient NeedUpdateClient { get; }

        /// <summary>
        /// Does pure string formatting with no validation, so a null or empty rel still yields
        /// "v1/controllers/" plus that value.
        /// </summary>
        private string GetControllerRelsPath(string controllerRel)
        {
            return $"v1/controllers/{controllerRel}";
        }
    }
}
