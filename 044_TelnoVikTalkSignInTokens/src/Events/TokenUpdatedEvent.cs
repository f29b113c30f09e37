/*
 * Names a sign-in token by domain and key for cache eviction.
 */
namespace TelnoVik.Talk.SignInTokens.Events
{
    public class TokenUpdatedEvent
    {
        public string DomainId { get; set; } = null!;
        public string TokenKey { get; set; } = null!;
    }
}
