/*
 * PBX server address, domain and credentials; every property is init-only, so values stay fixed
 * after construction.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Entities.Request;

public class PbxSettings
{
    public string ServerAddress { get; init; }
    public string Domain { get; init; }
    public string Username { get; init; }
    public string Password { get; init; }
    public bool EnableSetNumberFrom { get; init; }
    public string FromDomain { get; init; }
}
