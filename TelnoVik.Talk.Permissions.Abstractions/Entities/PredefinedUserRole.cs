namespace TelnoVik.Talk.Permissions.Abstractions.Entities
{
    /// <summary>
    /// A role defined by the product rather than by a domain administrator.
    /// </summary>
    public sealed class PredefinedUserRole
    {
        public string RoleId { get; init; }
        public string Title { get; init; }
        public string Description { get; init; }
        public bool ClientVisible { get; init; }
        public string[] PermissionIds { get; init; } = Array.Empty<string>();
    }
}
