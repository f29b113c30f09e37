/*
 * A principal's type and id, together with a friendly name.
 */
namespace Portal.DataModel.Cerberus
{
    public class PrincipalInfo
    {
        public PrincipalType Type { get; set; }

        public string Id { get; set; }

        public string FriendlyName { get; set; }
    }
}
