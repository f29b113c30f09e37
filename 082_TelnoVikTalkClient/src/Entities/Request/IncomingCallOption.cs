/*
 * Settings for an incoming call: video flag, server host and port, optional frame rate and frame
 * size, and SIP contact.
 */
namespace TelnoVik.Talk.Client.Entities.Request
{
    public class IncomingCallOption
    {
        public bool IsVideoCall { get; set; }
        public string ServerHostName { get; set; }
        public int ServerPort { get; set; }
        public int? Fps { get; set; }
        public int? VideoWidth { get; set; }
        public int? VideoHeight { get; set; }
        public string SipContact { get; set; }
    }
}
