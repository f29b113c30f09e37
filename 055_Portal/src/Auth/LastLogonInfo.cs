using System;

namespace Portal.Auth
{
    /// <summary>
    /// Which of the credential fields is filled depends on AuthModes. Each one is set only for its
    /// own sign-in method.
    /// </summary>
    public class LastLogonInfo
    {
        /// <summary>
        /// Идентификатор пользователя, сделавшего вход в систему
        /// </summary>
        public Guid UserId;
        /// <summary>
        /// Способы аутентификации, которыми был подтвержден вход
        /// </summary>
        public AuthModes AuthModes;
        /// <summary>
        /// Идентификатор сертификата. Присуствует только при входе по сертификату.
        /// </summary>
        public string CertThumbprint;
        /// <summary>
        /// Почта, через которую был сделан вход. Присуствует только при входе по почте.
        /// </summary>
        public string Login;
        /// <summary>
        /// Телефон, с которого был сделан вход. Присуствует только при входе по sms.
        /// </summary>
        public string Phone;
        /// <summary>
        /// Sits alongside Login with no rule of its own here. Do not assume it mirrors Login.
        /// </summary>
        public string Email;
        /// <summary>
        /// ip адрес клиента при входе
        /// </summary>
        public string IPAddress;
        /// <summary>
        /// Дата и время, когда был сделан вход в систему
        /// </summary>
        public long? CreationDate;
        /// <summary>
        /// Сервис, который инициировал создание сессии
        /// </summary>
        public string CreatedByService;
    }
}
