/*
 * Carries a TOTP code check for one user, with an optional partial-factor token and an optional
 * remember flag. The two constructors differ only in the client IP: the four-argument one rejects
 * an empty IP and stores it in UserRequestContext, and the three-argument one does not touch the
 * IP. Both reject a null or empty code with ArgumentNullException.
 */
using System;

namespace Portal.Auth
{
    public class AuthByTotpRequest
    {
        /// <summary>
        /// Initialized inline, so the context exists before either constructor body runs and the IP
        /// can be assigned to it directly.
        /// </summary>
        public UserRequestContext UserRequestContext { get; set; } = new UserRequestContext();

        public AuthByTotpRequest(Guid userId, string code, string partialFactorToken, string userIpAddress)
        {
            if (string.IsNullOrEmpty(code))
                throw new ArgumentNullException(nameof(code));
            if (string.IsNullOrEmpty(userIpAddress))
                throw new ArgumentNullException(nameof(userIpAddress));
            UserId = userId;
            Code = code;
            PartialFactorToken = partialFactorToken;
            UserRequestContext.IpAddress = userIpAddress;
        }

        public AuthByTotpRequest(Guid userId, string code, string partialFactorToken)
        {
            if (string.IsNullOrEmpty(code))
                throw new ArgumentNullException(nameof(code));
            UserId = userId;
            Code = code;
            PartialFactorToken = partialFactorToken;
        }

        public Guid UserId { get; }
        public string Code { get; }
        public string PartialFactorToken { get; }
        
        [Obsolete("Use AuthByTotpRequest.UserRequestContext.IpAddress")]
        public string UserIpAddress => UserRequestContext.IpAddress;
        
        public bool? RememberSecondFactor { get; set; }
    }
}
