namespace TelnoVik.Talk.Permissions.Abstractions.Entities
{
    /// <summary>
    /// The kinds of role that every domain has without creating them. Values start at 1, so a
    /// default (zero) value matches no named kind.
    /// </summary>
    public enum DefaultUserRoleType
    {
        DefaultUser = 1,
        DefaultAnonymousUser = 2,
    }
}
