/*
 * Decodes a string and encodes one, optionally under a given urn.
 */
namespace KE.API.Tools
{
    public interface IKELiteUrnDecoder
    {
        string Decode(string stringToDecode);
	    string Encode(string stringToEncode, string urn = null);
    }
}
