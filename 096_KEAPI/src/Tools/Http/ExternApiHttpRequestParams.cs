using System;
using KE.API.ApiKeyProviders;

namespace KE.API.Tools.Http
{
    /// <summary>
    /// Request parameters of the extern API: the API key goes in the X-Kontur-Apikey header when the provider uses one.
    /// </summary>
    public class ExternApiHttpRequestParamsBase : HttpRequestParams
    {
        public const string ApiKeyHeader = "X-Kontur-Apikey";

        public ExternApiHttpRequestParamsBase(IApiKeyProvider apiKeyProvider)
            : this(apiKeyProvider, null, null, null)
        {
        }

        public ExternApiHttpRequestParamsBase(IApiKeyProvider apiKeyProvider, string[] pathComponents, string methodName, string webMethod)
            : base(pathComponents, methodName, webMethod)
        {
            if (apiKeyProvider == null)
                throw new ArgumentNullException(nameof(apiKeyProvider));
            if (apiKeyProvider.UseApiKey)
                AddCustomHeader(ApiKeyHeader, apiKeyProvider.GetApiKey().ToString("D"));
        }
    }

    /// <summary>XML body and answer (API v1); the body is written in windows-1251, as DocumentSerializer writes it.</summary>
    public class XmlExternApiHttpRequestParams : ExternApiHttpRequestParamsBase
    {
        public XmlExternApiHttpRequestParams(IApiKeyProvider apiKeyProvider)
            : this(apiKeyProvider, null, null, null)
        {
        }

        public XmlExternApiHttpRequestParams(IApiKeyProvider apiKeyProvider, string[] pathComponents, string methodName, string webMethod)
            : base(apiKeyProvider, pathComponents, methodName, webMethod)
        {
            ContentType = "application/xml; charset=windows-1251";
            Accept = "application/xml";
        }
    }
}

namespace KE.API.Tools.Http.Json
{
    /// <summary>JSON body and answer (API v2, print service).</summary>
    public class JsonExternApiHttpRequestParams : ExternApiHttpRequestParamsBase
    {
        public JsonExternApiHttpRequestParams(IApiKeyProvider apiKeyProvider, string[] pathComponents, string methodName, string webMethod)
            : base(apiKeyProvider, pathComponents, methodName, webMethod)
        {
            ContentType = "application/json; charset=utf-8";
            Accept = "application/json";
        }
    }
}
