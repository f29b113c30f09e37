/*
 * Request with one address string, a ModelId and inherited optional Version.
 */
namespace Portal.Addresses
{
    public class ResolveRequest : RequestWithVersion
    {
        public string Address { get; set; }

        public string ModelId { get; set; }
    }
}
