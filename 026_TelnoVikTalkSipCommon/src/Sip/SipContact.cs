/*
 * Holds a number fixed at creation and a changeable display name.
 */
namespace TelnoVik.Talk.Sip.Common.Sip;

public class SipContact
{
    public string Number { get; init; }
    public string DisplayName { get; set; }
}
