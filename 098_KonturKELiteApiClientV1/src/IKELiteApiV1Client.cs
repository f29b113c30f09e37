/*
 * Gathers the V1 API clients behind one interface, with each property exposing the client for one
 * area. The areas include accounts, organizations, docflows, check and print tasks, certificates,
 * controlling units and external services. Callers reach every V1 operation through this single
 * object, and the interface declares only these getters.
 */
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
    /// <summary>
    /// What KELiteApiV1Client does, as its callers use it.
    /// </summary>
    public interface IKELiteApiV1Client
    {
        IExternalServicesClient ExternalServicesClient { get; }
        /// <summary>
        /// TransactionsClient, DocflowsClient and DCMetaClient address a docflow through
        /// IDocflowKey, which bundles the account key, organization id, docflow type and docflow
        /// id.
        /// </summary>
        ITransactionsClient TransactionsClient { get; }
        IOpportunitiesClient OpportunitiesClient { get; }
        IKELiteWebEditorTimeoutsClient KELiteWebEditorTimeoutsClient { get; }
        IPrintTasksClient PrintTasksClient { get; }
        IDocflowsClient DocflowsClient { get; }
        IAccountsClient AccountsClient { get; }
        ICheckTasksClient CheckTasksClient { get; }
        IOrganizationsClient OrganizationsClient { get; }
        ICertificatesClient CertificatesClient { get; }
        ISupportClient SupportClient { get; }
        IControllingUnitsClient ControllingUnitsClient { get; }
        IDriveInformationClient DriveInformationClient { get; }
        IDecryptedContentsClient DecryptedContentsClient { get; }
        IPortalUserClient PortalUserClient { get; }
        IDCMetaClient DCMetaClient { get; }
        IAccessRightsClient AccessRightsClient { get; }
        INeedUpdateClient NeedUpdateClient { get; }
    }
}
