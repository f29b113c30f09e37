/*
 * Carries the inputs for approving a certificate sign-in: a certificate thumbprint, the decrypted
 * key and optional client context. Both constructors reject an empty thumbprint or a null key
 * before storing anything. The four-argument one also requires a non-empty IP address, which it
 * writes into UserRequestContext, and records the remember flag.
 */
using System;

namespace Portal.Auth
{
    public class ApproveCertRequest
    {
        public UserRequestContext UserRequestContext { get; set; } = new UserRequestContext();

        public ApproveCertRequest(
            string thumbprint,
            byte[] decryptedKey)
        {
            if (string.IsNullOrEmpty(thumbprint))
                throw new ArgumentException("thumbprint");
            if (decryptedKey == null)
                throw new ArgumentNullException("decryptedKey");

            Thumbprint = thumbprint;
            DecryptedKey = decryptedKey;
        }

        /// <summary>
        /// Only this overload sets RememberIp; with the two-argument constructor it stays null.
        /// </summary>
        public ApproveCertRequest(
            string thumbprint,
            byte[] decryptedKey,
            string ipAddress,
            bool rememberIp)
        {
            if (string.IsNullOrEmpty(thumbprint))
                throw new ArgumentException("thumbprint");
            if (decryptedKey == null)
                throw new ArgumentNullException("decryptedKey");
            if (string.IsNullOrEmpty(ipAddress))
                throw new ArgumentException("ipAddress");

            Thumbprint = thumbprint;
            DecryptedKey = decryptedKey;
            // The IP is kept only on UserRequestContext, and the obsolete IpAddress getter reads
            // it back from there. Replacing UserRequestContext after construction therefore loses
            // this value.
            UserRequestContext.IpAddress = ipAddress;
            RememberIp = rememberIp;
        }

        public string Thumbprint { get; }
        public byte[] DecryptedKey { get; }

        // по умолчанию - все помнят
        public bool? RememberIp { get; }

        /// <summary>
        /// ip будет зарегистрирован, только если rememberIp = true
        /// </summary>
        [Obsolete("Use ApproveCertRequest.UserRequestContext.IpAddress")]
        public string IpAddress => UserRequestContext.IpAddress;

        public string BypassToken { get; set; }
    }
}
