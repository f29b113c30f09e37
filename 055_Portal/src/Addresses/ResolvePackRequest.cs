/*
 * Batch form of ResolveRequest: address strings, a ModelId and inherited Version.
 */
namespace Portal.Addresses
{
    public class ResolvePackRequest : RequestWithVersion
    {
        public string[] Addresses { get; set; }

        public string ModelId { get; set; }
    }
}
