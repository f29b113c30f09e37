/*
 * Exposes a fixed PBX for outgoing calls, or null when each request must bring its own settings.
 */
namespace TelnoVik.Talk.SipAdapter.Configuration;

public interface ISipAdapterPbxConfig
{
    public PbxConfiguration Pbx { get; }
}
