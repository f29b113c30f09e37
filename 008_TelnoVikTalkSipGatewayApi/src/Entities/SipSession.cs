/*
 * Per-session identifiers and addresses listed in the stats response, all held as strings.
 */
namespace TelnoVik.Talk.SipGateway.Api.Entities;

public class SipSession
{
    public string SessionId { get; set; } = null!;
    public string SipNumber { get; set; } = null!;
    public string SipAbonentContact { get; set; } = null!;
    public string RemoteAddress { get; set; } = null!;
}
