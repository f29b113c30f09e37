namespace KE.API.Tools.Json
{
    using System;

    using KE.API.Exceptions;

    using Kontur.Api.Formatters.Json;

    using Newtonsoft.Json;

    using TelnoVik.LIT.KELite.Tools.Json.Formatting;

    public class JsonSerializerSettingsFactory : IJsonSerializerSettingsFactory
    {
        public JsonSerializerSettings CreateFor(ServiceName serviceName)
        {
            // Default uses the same settings as WebApi.
            switch (serviceName)
            {
                case ServiceName.Default:
                case ServiceName.WebApi:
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

        private JsonSerializerSettings CreateForRichReporting()
        {
            // A new instance is created on every call: dashed member names, with null values
            // omitted.
            return new JsonSerializerSettings
            {
                ContractResolver = new DashedContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };
        }
    }
}
