/*
 * Command message asking for one user's avatar in one domain to be synced.
 */
namespace TelnoVik.Talk.Platform.Users.Events
{
    public record SyncUserAvatarCommand
    {
        public string DomainId { get; set; } = null!;
        public string UserId { get; set; } = null!;
    }
}
