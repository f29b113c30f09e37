using JetBrains.Annotations;

namespace Portal.DataModel.Auth.Requests
{
    /// <summary>
    /// Запрос на аутентификацию по IP
    /// </summary>
    [UsedImplicitly]
    public class AuthByIpRequest
    {
        /// <summary>
        /// Id сессии
        /// </summary>
        [CanBeNull]
        public string SessionId;

        /// <summary>
        /// Refresh token
        /// </summary>
        [CanBeNull]
        public string RefreshToken;

        /// <summary>
        /// IP адрес
        /// </summary>
        [CanBeNull]
        public string IpAddress;
    }
}
