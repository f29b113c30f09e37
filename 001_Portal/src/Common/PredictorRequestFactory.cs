using X509Certificate = System.Security.Cryptography.X509Certificates.X509Certificate2;
using Portal.ClientEx.Predictor;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    /// <summary>
    /// Фабрика запросов к Predictor сервису.
    /// </summary>
    public class PredictorRequestFactory
    {
        /// <summary>
        /// Builds every request with a session id header and the given authentication provider.
        /// </summary>
        private readonly RequestBuilderFactory builderFactory;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="PredictorRequestFactory"/>.
        /// </summary>
        /// <param name="authProvider">Аутентификационный провайдер.</param>
        public PredictorRequestFactory(IAuthenticationProvider authProvider)
        {
            // The authentication provider is passed to the builder factory as it is; no null check
            // is made here.
            this.builderFactory = new RequestBuilderFactory(authProvider);
        }

        /// <summary>
        /// Создает запрос на получение информации о пользователе.
        /// </summary>
        /// <param name="cert">Сертификат.</param>
        /// <returns>Созданный запрос.</returns>
        public Request FindUser(X509Certificate cert)
        {
            // The body is the raw encoding of the certificate, not a text form.
            return builderFactory.CreateRequestBuilderWithSessionId(
                    RequestMethods.Post, PredictorPaths.FindUser, null)
                .SetBody(cert.RawData)
                .Build();
        }

        /// <summary>
        /// Создает запрос на получение информации о пользователе, используя хэвристический поиск.
        /// </summary>
        /// <returns>Созданный запрос.</returns>
        public Request FindUsers(X509Certificate cert, string service = "Legacy")
        {
            // Same certificate body as FindUser; in addition, the service name is passed as the
            // "service" query parameter, "Legacy" by default.
            return builderFactory.CreateRequestBuilderWithSessionId(
                    RequestMethods.Post, PredictorPaths.FindUsers, null)
                .SetBody(cert.RawData)
                .AppendToQuery("service", service)
                .Build();
        }

        /// <summary>
        /// Создает запрос на получение информации о абоненте.
        /// </summary>
        /// <param name="cert">Сертификат.</param>
        /// <returns>Созданный запрос.</returns>
        public Request FindAbonent(X509Certificate cert)
        {
            // The request has the same shape as FindUser; only the path differs.
            return builderFactory.CreateRequestBuilderWithSessionId(
                    RequestMethods.Post, PredictorPaths.FindAbonent, null)
                .SetBody(cert.RawData)
                .Build();
        }
    }
}
