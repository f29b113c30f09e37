/*
 * Holds certificate bytes for registration. The constructor throws ArgumentNullException when cert
 * is null.
 */
using System;

namespace Portal.Auth
{
    public class RegisterByCertRequest
    {
        public RegisterByCertRequest(byte[] cert)
        {
            Cert = cert ?? throw new ArgumentNullException(nameof(cert));
        }

        public byte[] Cert { get; }
    }
}
