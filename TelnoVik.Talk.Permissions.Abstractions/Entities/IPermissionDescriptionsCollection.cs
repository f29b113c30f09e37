namespace TelnoVik.Talk.Permissions.Abstractions.Entities
{
    /// <summary>
    /// The permissions an actor holds, looked up by product and permission id.
    /// </summary>
    public interface IPermissionDescriptionsCollection : IReadOnlyDictionary<PermissionRef, PermissionDescription>
    {
    }
}
