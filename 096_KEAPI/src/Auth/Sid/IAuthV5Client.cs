/*
 * Declares a client contract with two calls and the payload types around them. AuthByCert sends
 * certificate bytes to an auth href and ApproveCert sends decrypted key bytes to an approve href.
 * Each call has an error-code enum with explicit numbers, and small structs carry codes, messages,
 * a Sid and a rel/href link.
 */
using TelnoVik.LIT.Cryptography;

namespace KE.API.Auth.Sid
{
    public enum ApproveCertError
    {
        /// <summary>
        /// Zero is UnknownError, so a default or unset code reads as unknown. Any other unlisted
        /// number still fits the enum but matches no member.
        /// </summary>
        UnknownError = 0,
        CreateSessionError = 301,
        RndBytesNotFound = 302,
        RndBytesExpired = 303,
        UnknownCertificate = 304,
        WrongKey = 305,
        WrongUser = 306,
        SessionNotFound = 307,
        BadSid = 308,
        ServiceUnavailable = 503,
    }

    /// <summary>
    /// Pairs the encrypted key bytes with a LinkV5.
    /// </summary>
    public struct ApproveRequestAuthV5
    {
        // ReSharper disable InconsistentNaming
        public byte[] EncryptedKey;
        public LinkV5 Link;
        // ReSharper restore InconsistentNaming
    }

    public enum AuthByCertError
    {
        /// <summary>
        /// Zero is UnknownError here too, which is also the value of a default
        /// ErrorAuthByCertV5.Code.
        /// </summary>
        UnknownError = 0,
        CertRegisterFail = 201,
        CertNotValid = 202,
        CertUnreadable = 203,
        ConflictUserFromSession = 204,
        OrganizationIsLiquidated = 205,
        ServiceUnavailable = 503,
    }

    internal struct ErrorAuthByCertV5
    {
        public AuthByCertError Code;
    }

    /// <summary>
    /// Same code as ErrorAuthByCertV5 plus a Message; Message is null when unset.
    /// </summary>
    internal struct ErrorAuthByCertAndMsgV5
    {
        // ReSharper disable InconsistentNaming
        public AuthByCertError Code;
        public string Message;
        // ReSharper restore InconsistentNaming
    }

    internal struct ErrorApproveCertV5
    {
        // ReSharper disable InconsistentNaming
        public ApproveCertError Code;
        // ReSharper restore InconsistentNaming
    }

    internal struct AuthResultV5
    {
        // ReSharper disable InconsistentNaming
        public string Sid;
        // ReSharper restore InconsistentNaming
    }

    public interface IAuthV5Client
    {
        AuthByCertResponse AuthByCert(string authServiceHref, byte[] certificate);
        ApproveCertResponse ApproveCert(string approveCertHref, byte[] decryptedKey);
    }

    public struct LinkV5
    {
        // ReSharper disable InconsistentNaming
        public string Rel;
        public string Href;
        // ReSharper restore InconsistentNaming
    }
}
