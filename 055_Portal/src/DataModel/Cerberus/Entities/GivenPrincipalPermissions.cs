/*
 * Plain data holder pairing a principal's info with a Permissions set.
 */
namespace Portal.DataModel.Cerberus.Entities
{
    public class GivenPrincipalPermissions
    {
        public PrincipalInfo Principal { get; set; }
        public Permissions Permissions { get; set; }
    }
}
