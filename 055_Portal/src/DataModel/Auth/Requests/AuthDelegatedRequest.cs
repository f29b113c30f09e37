using System;
using JetBrains.Annotations;

namespace Portal.DataModel.Auth.Requests
{
    /// <summary>
    ///     Запрос метода auth-delegated
    /// </summary>
    [PublicAPI]
    public class AuthDelegatedRequest
    {
        /// <summary>
        ///     Логин, под которым будет выполнен вход <see cref="DelegatedAuthResponse.Key" />
        /// </summary>
        [CanBeNull]
        public string Login { get; set; }

        /// <summary>
        ///     Ограничение времени жизни выдаваемого ключа
        /// </summary>
        [CanBeNull]
        public TimeSpan? LinkTTL { get; set; }
    }
}
