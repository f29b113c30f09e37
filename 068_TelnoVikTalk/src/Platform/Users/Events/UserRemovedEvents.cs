namespace TelnoVik.Talk.Platform.Users.Events
{
    /// <summary>
    /// Event naming the domain and user that was removed (by an admin or by self).
    /// </summary>
    public class UserRemovedEvent
    {
        public string DomainId { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// Event naming the domain and user that is active again (neither removed nor disabled).
    /// </summary>
    public class UserRestoredEvent
    {
        public string DomainId { get; set; }
        public string UserId { get; set; }
    }
}
