using System;

namespace Portal.Auth
{
    /// <summary>
    /// Confirms sign-in by an e-mail key. Email and key must be non-empty.
    /// </summary>
    public class ApproveEmailRequest
    {
        public UserRequestContext UserRequestContext { get; set; } = new UserRequestContext();

        public ApproveEmailRequest(string email, string key)
        {
            if (string.IsNullOrEmpty(email))
                throw new ArgumentException("email");

            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("key");

            Email = email;
            Key = key;
        }

        /// <summary>
        /// This form also requires a non-empty IP address, stored in UserRequestContext.
        /// </summary>
        public ApproveEmailRequest(string email, string key, string ipAddress)
        {
            if (string.IsNullOrEmpty(email))
                throw new ArgumentException("email");

            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("key");

            if (string.IsNullOrEmpty(ipAddress))
                throw new ArgumentException("ipAddress");

            Email = email;
            Key = key;
            UserRequestContext.IpAddress = ipAddress;
        }

        public string Email { get; }
        public string Key { get; }

        /// <summary>
        /// Reads and writes go through UserRequestContext, so both always agree.
        /// </summary>
        [Obsolete("Use ApproveEmailRequest.UserRequestContext.IpAddress")]
        public string IpAddress => UserRequestContext.IpAddress;

        public string BypassToken { get; set; }

        /// <summary>
        /// (Сервис аутентификации вправе игнорировать это свойство и работать в стандартном режиме без МФА.)
        /// Если True, аутентифицировать пользователя с включением текущей сессий в публичной МФА.
        /// Если False, аутентификация происходит в стандартном режиме, предоставляя сессии открытый токен.
        /// Если не указано, говорит, что все обратные редиректы из почты предполагают включение сессий в МФА 
        /// (например, смена пароля с тиражного письма).
        /// </summary>
        public bool? SecondFactorEnabled { get; set; }
    }
}
