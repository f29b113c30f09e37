/*
 * Chooses JSON serializer settings for each ServiceName. Any unlisted name throws
 * ArgumentException, so a new enum member needs a case here before it can be used.
 */
namespace KE.API.Tools.Json
{
    using System;


    using Kontur.Api.Formatters.Json;

    using Newtonsoft.Json;

    using TelnoVik.LIT.KELite.Tools.Json.Formatting;

    public class JsonSerializerSettingsFactory : IJsonSerializerSettingsFactory
    {
        public JsonSerializerSettings CreateFor(ServiceName serviceName)
        {
            // The KELite API and its web editor use the Web API settings.
            switch (serviceName)
            {
                case ServiceName.KELiteApi:
                case ServiceName.KELiteWebEditor:
                    return CreateForWebApi();
                case ServiceName.RichReporting:
                    return CreateForRichReporting();
                default:
                    throw new ArgumentException($"Неизвестный тип настроек JSON сериализатора: '{serviceName}'");
            }
        }

        private JsonSerializerSettings CreateForWebApi()
        {
            return JsonSettingsProvider.GetSettings();
        }

        /// <summary>
        /// Builds a new object on every call, so a caller can change the result without affecting
        /// other callers. Null-valued members are left out of the output.
        /// </summary>
        private JsonSerializerSettings CreateForRichReporting()
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new DashedContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };
        }
    }
}
