// Parts of the portal client that PortalClientCore builds but the first commit does not hold;
// written from PortalClientCore and ServiceResponseHandlerFactory. Nothing calls the Fias or
// Invites clients' operations, so they only need to exist.
using Portal.Common;

namespace Portal.ClientEx.Fias
{
    public interface IFiasClient
    {
    }

    internal class FiasClient : IFiasClient
    {
        internal FiasClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
        }
    }
}

namespace Portal.ClientEx.Invites
{
    public interface IInvitesClient
    {
    }

    internal class InvitesClient : IInvitesClient
    {
        internal InvitesClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
        }
    }
}

namespace Portal.ClientEx.Permissions
{
    /// <summary>
    /// The permissions service answers errors in the common ErrorResponse form.
    /// </summary>
    internal class PermissionsServiceResponseHandler : DefaultServiceResponseHandler
    {
    }
}

namespace Portal.Common
{
    /// <summary>Включить или выключить логирования каждого http запроса.</summary>
    public enum LoggingMode
    {
        Detailed,
        SingleShortMessage,
        SingleVerboseMessage
    }
}
