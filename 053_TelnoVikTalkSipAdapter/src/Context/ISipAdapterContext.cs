/*
 * Holds the key that a request's X-Auth-Token header is compared with.
 */
namespace TelnoVik.Talk.SipAdapter.Context;

public interface ISipAdapterContext
{
    string ApiKey { get; }
}
