using System;

namespace Portal.Auth
{
    /// <summary>
    /// Confirms a phone by code. Every form requires a non-empty phone and code. The extra
    /// arguments decide which optional values are set.
    /// </summary>
    public class ApprovePhoneRequest
    {
        public UserRequestContext UserRequestContext { get; set; } = new UserRequestContext();

        public ApprovePhoneRequest(string phone, string confirmationCode)
        {
            if (string.IsNullOrEmpty(phone))
                throw new ArgumentException("phone");

            if (string.IsNullOrEmpty(confirmationCode))
                throw new ArgumentException("confirmationCode");

            Phone = phone;
            ConfirmationCode = confirmationCode;
        }

        /// <summary>
        /// Sets the session but no IP address, and leaves RememberIp null.
        /// </summary>
        public ApprovePhoneRequest(string phone, string confirmationCode, string sessionId)
        {
            if (string.IsNullOrEmpty(phone))
                throw new ArgumentException("phone");

            if (string.IsNullOrEmpty(confirmationCode))
                throw new ArgumentException("confirmationCode");

            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentException("sessionId");

            Phone = phone;
            ConfirmationCode = confirmationCode;
            SessionId = sessionId;
        }

        /// <summary>
        /// Sets the IP address and an explicit RememberIp, but no session.
        /// </summary>
        public ApprovePhoneRequest(string phone, string confirmationCode, string ipAddress, bool rememberIp)
        {
            if (string.IsNullOrEmpty(phone))
                throw new ArgumentException("phone");

            if (string.IsNullOrEmpty(confirmationCode))
                throw new ArgumentException("confirmationCode");

            if (string.IsNullOrEmpty(ipAddress))
                throw new ArgumentException("ipAddress");

            Phone = phone;
            ConfirmationCode = confirmationCode;
            UserRequestContext.IpAddress = ipAddress;
            RememberIp = rememberIp;
        }

        /// <summary>
        /// Both the session and the IP address are required. RememberIp is false unless it is
        /// passed.
        /// </summary>
        public ApprovePhoneRequest(string phone, string confirmationCode, string sessionId, string ipAddress, bool rememberIp = false)
        {
            if (string.IsNullOrEmpty(phone))
                throw new ArgumentException("phone");

            if (string.IsNullOrEmpty(confirmationCode))
                throw new ArgumentException("confirmationCode");

            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentException("sessionId");

            if (string.IsNullOrEmpty(ipAddress))
                throw new ArgumentException("ipAddress");

            Phone = phone;
            ConfirmationCode = confirmationCode;
            SessionId = sessionId;
            UserRequestContext.IpAddress = ipAddress;
            RememberIp = rememberIp;
        }

        public string Phone { get; }
        public string ConfirmationCode { get; }

        /// <summary>
        /// Null unless a constructor that takes sessionId was used.
        /// </summary>
        public string SessionId { get; }

        /// <summary>
        /// ip будет зарегистрирован, только если rememberIp = true
        /// </summary>
        [Obsolete("Use ApprovePhoneRequest.UserRequestContext.IpAddress")]
        public string IpAddress => UserRequestContext.IpAddress;

        /// <summary>
        /// по умолчанию - все помнят
        /// </summary>
        public bool? RememberIp { get; }

        public string BypassToken { get; set; }

        /// <summary>
        /// Не задается и задевать не следует. Подтверждение номера для МФА в кабинете абонента. 
        /// </summary>
        public PhoneConfirmationType ConfirmationType { get; set; }

        /// <summary>
        /// В случае если RememberSecondFactor == null, сессии будет применяться пользовательское значение по умолчанию
        /// (если оно задано). Если (значение по умолчанию из базы == null && RememberSecondFactor == null), сессии будет
        /// автоматически применён отказ второго фактора.
        /// </summary>
        public bool? RememberSecondFactor { get; set; }

        /// <summary>
        /// (Сервис аутентификации вправе игнорировать это свойство и работать в стандартном режиме без МФА.)
        /// Если True, аутентифицировать пользователя с включением текущей сессий в публичной МФА.
        /// Если False, аутентификация происходит в стандартном режиме, предоставляя сессии открытую токен.
        /// </summary>
        public bool? SecondFactorEnabled { get; set; }
    }
}
