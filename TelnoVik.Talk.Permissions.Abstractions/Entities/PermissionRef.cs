namespace TelnoVik.Talk.Permissions.Abstractions.Entities
{
    /// <summary>
    /// Names one permission of one product; compared by value.
    /// </summary>
    public record PermissionRef(string ProductId, string PermissionId);
}
