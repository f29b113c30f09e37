using System;
using JetBrains.Annotations;
using Portal.Requisites;

namespace Portal.DataModel.Auth.Requests
{
    /// <summary>
    /// Запрос при делегировании регистрации
    /// </summary>
    [PublicAPI]
    public class DelegatedRegisterRequest
    {
        /// <summary>
        /// Логин
        /// </summary>
        [CanBeNull]
        public string Login { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        [CanBeNull]
        public string Password { get; set; }

        /// <summary>
        /// Реквизиты
        /// </summary>
        [CanBeNull]
        public Requisites.Requisites Requisites { get; set; }
        
        /// <summary>
        /// Ограничение времени жизни выдаваемого ключа
        /// </summary>
        [CanBeNull]
        public TimeSpan? LinkTTL { get; set; }

        /// <summary>
        /// Optional user id; when it is not set, none is sent.
        /// </summary>
        [CanBeNull]
        public Guid? UserId { get; set; }
    }
}
