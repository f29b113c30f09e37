/*
 * Source of the snapshot that the stats endpoint returns.
 */
using TelnoVik.Talk.SipGateway.Api.Entities;

namespace TelnoVik.Talk.SipGateway.Api.Handlers;

public interface IStatHandler
{
    SipGatewayStats GetServerStats();
}
