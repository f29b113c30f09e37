using System;
using System.Collections.Generic;


namespace Portal.Auth
{
    /// <summary>
    /// Sign-in or new-address confirmation by an e-mail link. The parameterless form allows filling
    /// the properties directly.
    /// </summary>
    public class AuthByEmailRequest
    {
        public AuthByEmailRequest()
        {
        }

        public UserRequestContext UserRequestContext { get; set; } = new UserRequestContext();

        /// <summary>
        /// Аутентификация на существующую почту.
        /// </summary>
        /// <param name="login">Почта пользователя.</param>
        /// <param name="backUrlInfo">Возвратный URL.</param>
        public AuthByEmailRequest(string login, string backUrlInfo)
        {
            if (string.IsNullOrEmpty(login))
                throw new ArgumentException(nameof(login));
            if (string.IsNullOrEmpty(backUrlInfo))
                throw new ArgumentException(nameof(backUrlInfo));

            Login = login;
            BackUrlInfo = backUrlInfo;
        }

        /// <summary>
        /// Аутентификация на существующую почту.
        /// </summary>
        /// <param name="login">Почта пользователя.</param>
        /// <param name="backUrlInfo">Возвратный URL.</param>
        [Obsolete("Не используйте этот конструктор, параметр useDefaultTemplate ни на что не влияет и будет скоро удален. https://wiki.example/pages/viewpage.action?pageId=148355214")]
        public AuthByEmailRequest(string login, string backUrlInfo, bool useDefaultTemplate)
        {
            if (string.IsNullOrEmpty(login))
                throw new ArgumentException(nameof(login));
            if (string.IsNullOrEmpty(backUrlInfo))
                throw new ArgumentException(nameof(backUrlInfo));
            Login = login;
            BackUrlInfo = backUrlInfo;
        }

        /// <summary>
        /// Аутентификация на существующую почту.
        /// </summary>
        /// <param name="login">Почта пользователя.</param>
        /// <param name="templateName">Наименование шаблона для подтверждения.</param>
        /// <param name="backUrlInfo">Возвратный URL.</param>
        [Obsolete("Не используйте этот конструктор, параметр templateName ни на что не влияет и будет скоро удален. https://wiki.example/pages/viewpage.action?pageId=148355214")]
        public AuthByEmailRequest(string login, string backUrlInfo, string templateName)
        {
            if (string.IsNullOrEmpty(login))
                throw new ArgumentException(nameof(login));
            if (string.IsNullOrEmpty(backUrlInfo))
                throw new ArgumentException(nameof(backUrlInfo));
            Login = login;
            BackUrlInfo = backUrlInfo;
        }

        /// <summary>
        /// Создание новой почты для пользователя.
        /// </summary>
        /// <param name="userId"> Уникальный идентификатор аккаунта пользователя.</param>
        /// <param name="sessionId">Уникальный идентификатор сессии.</param>
        /// <param name="unconfirmedLogin">Неподтвержденная почта.</param>
        /// <param name="backUrlInfo">Возвратный URL.</param>
        public AuthByEmailRequest(string userId, string sessionId, string unconfirmedLogin, string backUrlInfo)
        {
            if (string.IsNullOrEmpty(userId))
                throw new ArgumentException(nameof(userId));
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentException(nameof(sessionId));
            if (string.IsNullOrEmpty(unconfirmedLogin))
                throw new ArgumentException(nameof(unconfirmedLogin));
            if (string.IsNullOrEmpty(backUrlInfo))
                throw new ArgumentException(nameof(backUrlInfo));
            UserId = userId;
            SessionId = sessionId;
            UnconfirmedLogin = unconfirmedLogin;
            BackUrlInfo = backUrlInfo;
        }

        /// <summary>
        /// Создание новой почты для пользователя.
        /// </summary>
        /// <param name="userId"> Уникальный идентификатор аккаунта пользователя.</param>
        /// <param name="sessionId">Уникальный идентификатор сессии.</param>
        /// <param name="unconfirmedLogin">Неподтвержденная почта.</param>
        /// <param name="templateName">Наименование шаблона для подтверждения.</param>
        /// <param name="backUrlInfo">Возвратный URL.</param>
        [Obsolete("Не используйте этот конструктор, параметр templateName ни на что не влияет и будет скоро удален. https://wiki.example/pages/viewpage.action?pageId=148355214")]
        public AuthByEmailRequest(string userId, string sessionId, string unconfirmedLogin, string backUrlInfo, string templateName)
        {
            if (string.IsNullOrEmpty(userId))
                throw new ArgumentException(nameof(userId));
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentException(nameof(sessionId));
            if (string.IsNullOrEmpty(unconfirmedLogin))
                throw new ArgumentException(nameof(unconfirmedLogin));
            if (string.IsNullOrEmpty(backUrlInfo))
                throw new ArgumentException(nameof(backUrlInfo));
            UserId = userId;
            SessionId = sessionId;
            UnconfirmedLogin = unconfirmedLogin;
            BackUrlInfo = backUrlInfo;
        }

        /// <summary>
        /// Создание новой почты для пользователя.
        /// </summary>
        /// <param name="userId"> Уникальный идентификатор аккаунта пользователя.</param>
        /// <param name="sessionId">Уникальный идентификатор сессии.</param>
        /// <param name="unconfirmedLogin">Неподтвержденная почта.</param>
        /// <param name="templateName">Наименование шаблона для подтверждения.</param>
        /// <param name="backUrlInfo">Возвратный URL.</param>
        /// <param name="extendInfo">Merge data for Tray.</param>
        [Obsolete("Не используйте этот конструктор, параметр templateName ни на что не влияет и будет скоро удален. https://wiki.example/pages/viewpage.action?pageId=148355214")]
        public AuthByEmailRequest(string userId, string sessionId, string unconfirmedLogin, string backUrlInfo, string templateName, string extendInfo)
        {
            if (string.IsNullOrEmpty(userId))
                throw new ArgumentException(nameof(userId));
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentException(nameof(sessionId));
            if (string.IsNullOrEmpty(unconfirmedLogin))
                throw new ArgumentException(nameof(unconfirmedLogin));
            if (string.IsNullOrEmpty(backUrlInfo))
                throw new ArgumentException(nameof(backUrlInfo));
            if (string.IsNullOrEmpty(extendInfo))
                throw new ArgumentException(nameof(extendInfo));

            UserId = userId;
            SessionId = sessionId;
            UnconfirmedLogin = unconfirmedLogin;
            BackUrlInfo = backUrlInfo;
            ExtendInfo = extendInfo;
        }

        /// <summary>
        /// Создание новой почты для пользователя.
        /// </summary>
        [Obsolete("Не используйте этот конструктор, параметры templateName и useTemplate ни на что не влияют и будут скоро удалены. https://wiki.example/pages/viewpage.action?pageId=148355214")]
        public AuthByEmailRequest(string userId, string sessionId, string login, string unconfirmedLogin, string backUrlInfo, string templateName, bool useTemplate, string extendInfo, string from, string reply, string subject)
        {
            UserId = userId;
            SessionId = sessionId;
            Login = login;
            UnconfirmedLogin = unconfirmedLogin;
            BackUrlInfo = backUrlInfo;
            ExtendInfo = extendInfo;
            From = from;
            Reply = reply;
            Subject = subject;
        }

        /// <summary>
        /// No argument is checked. The Tray sender, reply and subject are stored as given.
        /// </summary>
        public AuthByEmailRequest(string userId, string sessionId, string login, string unconfirmedLogin, string backUrlInfo, string extendInfo, string from, string reply, string subject)
        {
            UserId = userId;
            SessionId = sessionId;
            Login = login;
            UnconfirmedLogin = unconfirmedLogin;
            BackUrlInfo = backUrlInfo;
            ExtendInfo = extendInfo;
            From = from;
            Reply = reply;
            Subject = subject;
        }

        /// <summary>
        /// No argument is checked. The channel and template ids fill ChannelId and SpamTemplateId,
        /// and From stays null.
        /// </summary>
        public AuthByEmailRequest(string userId, string sessionId, string login, string unconfirmedLogin, string backUrlInfo, string extendInfo, string spamChannelId, string spamTemplateId, string reply, string subject)
        {
            UserId = userId;
            SessionId = sessionId;
            Login = login;
            UnconfirmedLogin = unconfirmedLogin;
            BackUrlInfo = backUrlInfo;
            ExtendInfo = extendInfo;
            ChannelId = spamChannelId;
            SpamTemplateId = spamTemplateId;
            Reply = reply;
            Subject = subject;
        }

        public string UserId { get; set; }

        /// <summary>
        /// Идентификатор сессии. Если не указан идентификатор пользователя, используется идентификатор сессии пользователя.
        /// Во всех остальных случаях сессия игнорируется.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Почта пользователя в случае аутентификации на существующую почту.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Неподтвержденная почта, которую необходимо подтвердить для входа. 
        /// </summary>
        public string UnconfirmedLogin { get; set; }

        /// <summary>
        /// Возвратный URL.
        /// </summary>
        public string BackUrlInfo { get; set; }

        public string ExtendInfo { get; set; }

        public string ChannelId { get; set; }
        public string SpamTemplateId { get; set; }
        /// <summary>
        /// Only reachable through the setter, since no constructor fills it.
        /// </summary>
        public Dictionary<string, object> SpamTemplateVariables { get; set; }

        /// <summary>
        /// Tray sender.
        /// </summary>
        public string From { get; set; }

        /// <summary>
        /// Tray reply.
        /// </summary>
        public string Reply { get; set; }

        /// <summary>
        /// Tray subject.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Время жизни ссылки в письме.
        /// </summary>
        public TimeSpan? LinkTTL { get; set; }

        /// <summary>
        /// Both the getter and the setter go through UserRequestContext, so the two always agree.
        /// </summary>
        [Obsolete("Use AuthByEmailRequest.UserRequestContext.IpAddress")]
        public string IpAddress
        {
            get { return UserRequestContext.IpAddress; } 
            set { UserRequestContext.IpAddress = value; }
        }

        public string PartialFactorToken { get; set; }
    }
}
