/*
 * Empty marker permission target standing for the entire service.
 */
namespace Portal.DataModel.Cerberus
{
    public class WholeServiceTarget : IPermissionTarget
    {
    }
}
