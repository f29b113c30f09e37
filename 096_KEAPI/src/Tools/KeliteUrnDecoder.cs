/*
 * Encodes and decodes strings either as URN-prefixed, URL-encoded values or as HTML-encoded text.
 * Decode picks the URN path only when the string starts with "urn:" and has another colon after
 * that prefix.
 */
namespace KE.API.Tools
{
    using System;
    using System.Web;

    using TelnoVik.LIT.KELite.Tools.Extensions;

    public class KELiteUrnDecoder : IKELiteUrnDecoder
    {
        private const string urnPrefix = "urn:";

        public string Decode(string stringToDecode)
        {
            if (stringToDecode == null) 
                return null;

            return HasUrn(stringToDecode) 
                ? HttpUtility.UrlDecode(DeleteUrn(stringToDecode)) 
                : stringToDecode.HtmlDecode();
        }

        public string Encode(string stringToEncode, string urn = null)
        {
            if (!string.IsNullOrEmpty(urn))
                return GetUrn(urn) + HttpUtility.UrlEncode(stringToEncode);
            return HttpUtility.HtmlEncode(stringToEncode);
        }

        private bool HasUrn(string stringToDecode)
        {
            return stringToDecode.StartsWith(urnPrefix) 
                && stringToDecode.IndexOf(":", urnPrefix.Length, StringComparison.Ordinal) >= 0;
        }

        private string DeleteUrn(string input)
        {
            // Example: "urn:document:a%20b" keeps "a%20b", which then decodes to "a b". Encode's
            // UrlEncode turns colons in the payload into %3A, so the last colon is the one that
            // ends the prefix.
            int lastIndexOfColon = input.LastIndexOf(':');
            return input.Substring(lastIndexOfColon + 1);
        }

        private string GetUrn(string urn)
        {
            // An empty urn never gets here because Encode checks IsNullOrEmpty first. Both
            // "urn:document" and "urn:document:" become "urn:document:".
            var lastChar = urn.Length - 1;
            return urn[lastChar] == ':' ? urn : urn + ":";
        }
    }
}
