/*
 * Permittee given by a role name, set once through an internal constructor.
 */
namespace Portal.DataModel.Cerberus
{
    public class RolePermittee : IPermittee
    {
        internal RolePermittee(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
