/*
 * Maps each known external service name to its URI, read from the service description. GetUriFor
 * picks a fixed relation name for the enum value. GetFor joins that name to
 * externalServicesRelsPath and asks serviceDescriptionUriGetter for the URI. Unlike the other
 * clients, this one sends no request through an API proxy and resolves no template.
 */
namespace Kontur.KELite.Api.Client.V1.ExternalServices
{
    using System;

    using JetBrains.Annotations;

    using ServiceDescriptions;

    /// <summary>
    /// Клиент для взаимодействия с внешними сервисами.
    /// </summary>
    public class ExternalServicesClient : IExternalServicesClient
    {
        private readonly string externalServicesRelsPath;
        private readonly IServiceDescriptionUriGetter serviceDescriptionUriGetter;

        public ExternalServicesClient(
            [NotNull] string externalServicesRelsPath,
            [NotNull] IServiceDescriptionUriGetter serviceDescriptionUriGetter)
        {
            this.externalServicesRelsPath = externalServicesRelsPath ?? throw new ArgumentNullException(nameof(externalServicesRelsPath));
            this.serviceDescriptionUriGetter = serviceDescriptionUriGetter ?? throw new ArgumentNullException(nameof(serviceDescriptionUriGetter));
        }

        /// <inheritdoc />
        public Uri GetUriFor(ExternalServiceName externalServiceName)
        {
            // Each case maps one enum member to a fixed rel string, and a member without a case
            // falls through to default.
            switch (externalServiceName)
            {
                case ExternalServiceName.RichReporting:
                    return GetFor("rich-reporting");
                case ExternalServiceName.KELiteWebEditor:
                    return GetFor("kelite-webeditor");
                case ExternalServiceName.DCApiV1:
                    return GetFor("dc-api-v1");
                case ExternalServiceName.DCApiV2:
                    return GetFor("dc-api-v2");
                case ExternalServiceName.Auth:
                    return GetFor("auth");
                case ExternalServiceName.PrintService:
                    return GetFor("print-service");
                case ExternalServiceName.PfrChecker:
                    return GetFor("pfr-checker");
                case ExternalServiceName.WarrantWebEditor:
                    return GetFor("warrant-web-editor");
                // Values with no case, such as an integer cast to the enum, throw
                // ArgumentException that names the value.
                default:
                    throw new ArgumentException($"Неизвестное имя внешнего сервиса: '{externalServiceName}'", nameof(externalServiceName));
            }
        }

        /// <summary>
        /// The rel is joined with a single slash: a path of "root" and a rel of "auth" give
        /// "root/auth".
        /// </summary>
        private Uri GetFor(string rel)
        {
            return serviceDescriptionUriGetter.Get(externalServicesRelsPath + "/" + rel);
        }
    }
}
