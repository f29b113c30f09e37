/*
 * Certificate authentication reply: a link field, an encrypted key as raw bytes, and a list of
 * trusted thumbprints.
 */
using System.Collections.Generic;

namespace Portal.Auth
{
    public class AuthByCertResponse
    {
        public LinksV5 Link;
        public byte[] EncryptedKey { get; set; }
        public IList<string> TrustedThumbprints { get; set; }
    }
}
