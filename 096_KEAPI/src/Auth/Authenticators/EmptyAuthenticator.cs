using System;
using KE.API.Auth.Common;
using log4net;

namespace KE.API.Auth.Authenticators
{
    /// <summary>
    ///     Аутентификатор, непроходящий любую аутентификацию. Логирует ошибку и возвращает пустой набор заголовков при попытке аутентифицироваться
    /// </summary>
    public class EmptyAuthenticator : IAuthenticator
    {
        /// <summary>
        ///     Аутентифицирует запрос на сервис
        /// </summary>
        /// <param name="invalidate">
        ///     Признак того, что нужно пересоздать заголовки для аутентификации (использовать в случае,
        ///     если уже созданные заголовки не подошли и нужно выдавать другие)
        /// </param>
        /// <returns>Заголовки аутентификации, которые нужно добавить к запросу</returns>
        public AuthorizationHeader[] Authenticate(bool invalidate)
        {
            // invalidate is ignored. Every call logs an error and returns an empty array, never
            // null.
            return Authenticate();
        }

        /// <summary>
        ///     Аутентифицирует запрос на сервис
        /// </summary>
        /// <param name="currentAuthorizationHeaders">Сгенерированные ранее заголовки аутентификации</param>
        /// <param name="exception">Ошибка при прошлой аутентификации, приведшая к необходимости обновить заголовки</param>
        /// <returns>Заголовки аутентификации, которые нужно добавить к запросу</returns>
        public AuthorizationHeader[] Authenticate(AuthorizationHeader[] currentAuthorizationHeaders, Exception exception)
        {
            // The current headers are discarded; the exception is used only for the error log
            // entry.
            return Authenticate(exception);
        }

        /// <summary>
        ///     True, если сервис поддерживает аутентификацию до того, как будет получен запрос на неё с сервера.
        /// </summary>
        public bool SupportsPreAuthentication => false;

        /// <summary>
        /// The request continues with no authentication headers. The failure is only logged, never
        /// thrown.
        /// </summary>
        private AuthorizationHeader[] Authenticate(Exception exception = null)
        {
            log.Error("Authentication was required where we did not expect it", exception);
            return new AuthorizationHeader[0];
        }

        private static readonly ILog log = LogManager.GetLogger("");
    }
}
