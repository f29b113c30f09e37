/*
 * XML signing request that adds digest and signature method identifiers to the base options.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class SignXmlRequest : SignXmlRequestBase
    {
        public string DigestMethod { get; set; }

        public string SignatureMethod { get; set; }
    }
}
