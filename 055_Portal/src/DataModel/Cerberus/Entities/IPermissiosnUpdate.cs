/*
 * Empty class with no members; PermissionUpdateV2 derives from it as a base type.
 */
namespace Portal.DataModel.Cerberus.Entities
{
    public class IPermissiosnUpdate
    {
    }
}
