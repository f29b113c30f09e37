/*
 * Permission target that selects one object by its name.
 */
namespace Portal.DataModel.Cerberus
{
    public class ObjectByNameTarget : IPermissionTarget
    {
        public string ObjectName { get; set; }
    }
}
