/*
 * Carries one product id; the static default list holds two ids.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserDomainProduct
    {
        public string? ProductId { get; set; }

        public static readonly string[] DefaultProductIds = ["talk", "stream"];
    }
}
