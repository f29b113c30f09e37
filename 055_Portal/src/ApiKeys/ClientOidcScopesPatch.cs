/*
 * Lists OIDC scope names to grant and to revoke, as an ICollectionPatch.
 */
namespace Portal.ApiKeys
{
    public class ClientOidcScopesPatch : ICollectionPatch
    {
        public string[] Granted { get; set; }
        public string[] Revoked { get; set; }
    }
}
