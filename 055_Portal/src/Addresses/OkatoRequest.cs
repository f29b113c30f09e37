/*
 * Request with a code and house string, shaped like IndexRequest, plus inherited Version.
 */
namespace Portal.Addresses
{
    public class OkatoRequest : RequestWithVersion
    {
        public string Code { get; set; }

        public string House { get; set; }
    }
}
