/*
 * Declares the root Portal client as a set of getter-only properties, one per service client, plus
 * the AuthenticationProvider, which exposes getters for an API key and a session id. A caller
 * reaches every service through this one object, for example Certificates for registering
 * certificates or Enigma for signing and encryption.
 */
using System;
using Portal.ApiKeys;
using Portal.Auth;
using Portal.Authorizator;
using Portal.Addresses;
using Portal.BillingAccounts;
using Portal.Cerberus;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Fias;
using Portal.ClientEx.Heracles;
using Portal.ClientEx.Invites;
using Portal.ClientEx.Permissions;
using Portal.Requisites;
using Portal.Certificates;
using Portal.Enigma.Client;
using Vostok.Logging.Abstractions;


namespace Portal.Common
{
    public interface IPortalClient
    {
        IAuthenticationProvider AuthenticationProvider { get; }
        IAddressesCilent Addresses { get; }
        IFiasClient Fias { get; }
        IRequisitesClient Requisites { get; }
        ICertificatesClient Certificates { get; }
        IAuthClient Auth { get; }
        IAuthorizatorClient Authorizator { get; }
        IAccountsClient Accounts { get; }
        IBillingAccountClient BillingAccount { get; }
        IScenariosClient Scenarios { get; }
        IPermissionsClient Permissions { get; }
        IPredictorClient Predictor { get; }
        IMasterApiKeyClient ApiKeyClient { get; }
        ICerberusClient Cerberus { get; }
        IEnigmaClient Enigma { get; }
        IInvitesClient Invites { get; }
        IHeraclesClient Heracles { get; }
    }
}
