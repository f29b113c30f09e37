/*
 * Plain data holder pairing a role name string with a Permissions set.
 */
namespace Portal.DataModel.Cerberus.Entities
{
    public class GivenRolePermissions
    {
        public string RoleName { get; set; }
        public Permissions Permissions { get; set; }
    }
}
