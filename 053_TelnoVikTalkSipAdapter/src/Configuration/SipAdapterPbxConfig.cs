/*
 * Always reports no fixed PBX, so outgoing calls must carry their own PbxSettings.
 */
namespace TelnoVik.Talk.SipAdapter.Configuration;

public class SipAdapterPbxConfig : ISipAdapterPbxConfig
{
    public PbxConfiguration Pbx => null;
}
