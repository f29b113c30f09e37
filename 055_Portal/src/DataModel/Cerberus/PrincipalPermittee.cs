/*
 * Permittee given as a principal; its constructor is internal.
 */
namespace Portal.DataModel.Cerberus
{
    public class PrincipalPermittee : IPermittee
    {
        internal PrincipalPermittee(Principal principal)
        {
            Principal = principal;
        }

        public Principal Principal { get; set; }
    }
}
