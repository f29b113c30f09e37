/*
 * PBX connection settings bound from configuration, with a ToString used for logging.
 */
namespace TelnoVik.Talk.SipAdapter.Configuration;

public class PbxConfiguration
{
    public string ServerAddress { get; set; }
    public string Domain { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public string FromDomain { get; set; }
    public bool EnableSetNumberFrom { get; set; }

    public override string ToString()
    {
        // Every field appears as stored except Password, which is replaced by the bare word.
        return $"PbxSettings: serverAddress {ServerAddress}, Domain {Domain},Username {Username}, password, FromDomain {FromDomain},EnableSetNumberFrom {EnableSetNumberFrom}";
    }
}
