/*
 * Groups a Permission array and an AdminPermission array; neither is initialized here, so both
 * start null.
 */
namespace Portal.DataModel.Authorizator
{
    public class PermissionsCollection
    {
        public Permission[] Permissions { get; set; }

        public AdminPermission[] AdminPermissions { get; set; }
    }
}
