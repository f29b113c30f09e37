/*
 * Session reply. MultiFactor starts as a new MultiFactorRequirements, so it is non-null unless
 * something overwrites it.
 */
namespace Portal.Auth
{
    public class SessionResponse
    {
        public string Sid { get; set; }
        public string RefreshToken { get; set; }
        public string SecondFactorBypassToken { get; set; }
        public MultiFactorRequirements MultiFactor { get; set; } = new MultiFactorRequirements();
    }
}
