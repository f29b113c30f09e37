/*
 * A SIP party: Number is fixed after construction, DisplayName stays settable.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Entities.Request;

public class SipContact
{
    public string Number { get; init; }
    public string DisplayName { get; set; }
}
