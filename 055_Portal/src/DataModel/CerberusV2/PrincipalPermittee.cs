/*
 * Wraps a Cerberus Principal as an IPermittee; the constructor is internal, yet the property has a
 * public setter.
 */
using Newtonsoft.Json;
using Principal = Portal.DataModel.Cerberus.Principal;

namespace Portal.DataModel.CerberusV2
{
    public class PrincipalPermittee : IPermittee
    {
        internal PrincipalPermittee(
            Principal principal)
        {
            Principal = principal;
        }

        public Principal Principal { get; set; }
    }
}
