/*
 * Empty abstract base shared by the auth-mode and IP-address constraint classes.
 */
namespace Portal.DataModel.Cerberus
{
    public abstract class Constraints
    {
    }
}
