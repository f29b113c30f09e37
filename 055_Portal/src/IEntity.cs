namespace Portal
{
    /// <summary>
    /// A stored Portal entity (group, role, service configuration).
    /// </summary>
    public interface IEntity
    {
    }

    /// <summary>
    /// How a subject proved who it is.
    /// </summary>
    public enum IdentityType
    {
        PortalUserId,
        AuthSid,
        ApiKey,
        ApplicationId
    }
}
