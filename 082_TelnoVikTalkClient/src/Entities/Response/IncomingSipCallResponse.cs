/*
 * Result of connecting an incoming SIP call: one started flag.
 */
namespace TelnoVik.Talk.Client.Entities.Response
{
    public class IncomingSipCallResponse
    {
        public bool IsStarted { get; set; }
    }
}
