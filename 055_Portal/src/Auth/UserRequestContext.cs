/*
 * Per-request client details shared by the auth request types, whose obsolete IpAddress and
 * NgToken members forward here.
 */
namespace Portal.Auth
{
    public class UserRequestContext
    {
        public string NgToken { get; set; }
        public string IpAddress { get; set; }
        public string XCity { get; set; }
        public string WorkplaceCookie { get; set; }
        public string DeviceCookie { get; set; }
        public string UserAgent { get; set; }
        public string KonturFingerprint { get; set; }
    }
}
