/*
 * A login-and-password sign-in request. Each constructor throws ArgumentNullException for a null
 * or empty login or password, even when the string is only empty. Client details such as the IP
 * and NgToken live in UserRequestContext; the obsolete IpAddress and NgToken members only forward
 * to it.
 */
using System;

namespace Portal.Auth
{
    public class AuthByPassRequest
    {
        public AuthByPassRequest(string login, string password)
        {
            if (string.IsNullOrEmpty(login))
                throw new ArgumentNullException("login");
            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");

            Login = login;
            Password = password;
        }

        public AuthByPassRequest(string login, string password, string ipAddress)
        {
            if (string.IsNullOrEmpty(login))
                throw new ArgumentNullException("login");
            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");
            if (string.IsNullOrEmpty(ipAddress))
                throw new ArgumentNullException("ipAddress");

            Login = login;
            Password = password;
            UserRequestContext.IpAddress = ipAddress;
        }

        /// <summary>
        /// This overload requires a non-empty sessionId but does not check ipAddress. A null or
        /// empty IP is accepted here, while the three-argument overload throws on it.
        /// </summary>
        public AuthByPassRequest(string login, string password, string ipAddress, string sessionId)
        {
            if (string.IsNullOrEmpty(login))
                throw new ArgumentNullException("login");
            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentNullException("sessionId");

            Login = login;
            Password = password;
            UserRequestContext.IpAddress = ipAddress;
            SessionId = sessionId;
        }

        /// <summary>
        /// The initializer runs before any constructor body, so the constructors can write
        /// IpAddress into UserRequestContext without creating it first.
        /// </summary>
        public UserRequestContext UserRequestContext { get; set; } = new UserRequestContext();
        public string Login { get; }
        public string Password { get; }
        public string SessionId { get; }
        public string BypassToken { get; set; }
        public string PartialFactorToken { get; set; }

        [Obsolete("Use AuthByPassRequest.UserRequestContext.IpAddress")]
        public string IpAddress => UserRequestContext.IpAddress;

        /// <summary>
        /// Reads and writes go to whatever UserRequestContext holds at the time. If that property
        /// is replaced later, a token set through here stays with the old object.
        /// </summary>
        [Obsolete("Use AuthByPassRequest.UserRequestContext.NgToken")]
        public string NgToken
        {
            get { return UserRequestContext.NgToken; }
            set { UserRequestContext.NgToken = value; }
        }

        /// <summary>
        /// В случае если RememberSecondFactor == null, сессии будет применяться пользовательское значение по умолчанию
        /// (если оно задано). Если (значение по умолчанию из базы == null && RememberSecondFactor == null), сессии будет
        /// автоматически применён отказ второго фактора.
        /// </summary>
        public bool? RememberSecondFactor { get; set; }
    }
}
