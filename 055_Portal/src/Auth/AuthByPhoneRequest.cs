using System;

namespace Portal.Auth
{
    /// <summary>
    /// Sign-in by SMS code, or confirmation of a new phone for a user.
    /// </summary>
    public class AuthByPhoneRequest
    {
        public UserRequestContext UserRequestContext { get; set; } = new UserRequestContext();

        /// <summary>
        /// Аутентификация по смс на существующий телефон.
        /// </summary>
        /// 
        /// <param name="phone">Телефонный номер.</param>
        public AuthByPhoneRequest(string phone)
        {
            if (string.IsNullOrEmpty(phone))
                throw new ArgumentException(nameof(phone));

            Phone = phone;
        }

        /// <summary>
        /// Аутентификация по смс на существующий телефон.
        /// </summary>
        /// 
        /// <param name="phone">Телефонный номер.</param>
        /// <param name="smsTemplate">Текст смс сообщения.</param>
        public AuthByPhoneRequest(string phone, string smsTemplate)
        {
            if (string.IsNullOrEmpty(phone))
                throw new ArgumentException(nameof(phone));
            if (string.IsNullOrEmpty(smsTemplate))
                throw new ArgumentException(nameof(smsTemplate));

            Phone = phone;
            SmsTemplate = smsTemplate;
        }

        /// <summary>
        /// Создание нового телефона для пользователя.
        /// </summary>
        /// <param name="userId">Уникальный идентификатор пользователя.</param>
        /// <param name="sessionId">Уникальный идентификатор сессии.</param>
        /// <param name="unconfirmedPhone">Неподтвержденный телефон, который необходимо подтвердить для входа.</param>
        /// <param name="smsTemplate">Текст смс сообщения.</param>
        public AuthByPhoneRequest(string userId, string sessionId, string unconfirmedPhone, string smsTemplate = null)
        {
            if (string.IsNullOrEmpty(unconfirmedPhone))
                throw new ArgumentException("phone");
            if (string.IsNullOrEmpty(userId))
                throw new ArgumentException(nameof(userId));
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentException(nameof(sessionId));

            Phone = unconfirmedPhone;
            UnconfirmedPhone = unconfirmedPhone;
            SmsTemplate = smsTemplate;
            UserId = userId;
            SessionId = sessionId;
        }

        /// <summary>
        /// Телефонный номер пользователя.
        /// </summary>
        public string Phone { get; }
        
        /// <summary>
        /// Текст смс сообщения.
        /// </summary>
        public string SmsTemplate { get; }
        
        /// <summary>
        /// Set only by the new-phone constructor.
        /// </summary>
        public string UserId { get; }
        
        /// <summary>
        /// Идентификатор сессии. Если не указан идентификатор пользователя, используется идентификатор сессии пользователя.
        /// Во всех остальных случаях сессия игнорируется.
        /// </summary>
        public string SessionId { get; }

        /// <summary>
        /// Номер телефона, который необходимо подтвердить для входа.
        /// </summary>
        [Obsolete("Устарело. Воспользуйтесь свойством Phone")]
        public string UnconfirmedPhone { get; }

        [Obsolete("Use AuthByPhoneRequest.UserRequestContext.IpAddress")]
        public string IpAddress
        {
            get { return UserRequestContext.IpAddress; }
            set { UserRequestContext.IpAddress = value; }
        }

        public string PartialFactorToken { get; set; }

        public PhoneConfirmationType ConfirmationType { get; set; }

        public string ProductId { get; set; }

        /// <summary>
        /// Set only after construction. No constructor reads it.
        /// </summary>
        public bool SkipCodeSending { get; set; }
    }
}
