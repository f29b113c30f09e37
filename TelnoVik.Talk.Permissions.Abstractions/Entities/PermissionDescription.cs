namespace TelnoVik.Talk.Permissions.Abstractions.Entities
{
    /// <summary>
    /// A permission an actor holds.
    /// </summary>
    public record PermissionDescription(PermissionRef Ref);
}
