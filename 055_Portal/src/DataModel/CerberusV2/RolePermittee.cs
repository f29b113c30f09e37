/*
 * Identifies a role by name as an IPermittee, set once internally.
 */
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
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
