/*
 * Lists claim names to grant and to revoke, as an ICollectionPatch.
 */
namespace Portal.ApiKeys
{
    public class ClientClaimsPatch : ICollectionPatch
    {
        public string[] Granted { get; set; }

        public string[] Revoked { get; set; }
    }
}
