/*
 * Adds named security schemes to a Swagger generator's options: three header-based API key schemes
 * and one OAuth2 implicit flow. Each method defines its scheme and also adds a document-wide
 * requirement that points to it by the same string, so the name must match in both calls. Calling
 * several of these methods gives several requirement objects. OpenAPI treats separate requirement
 * objects as alternatives, so meeting any one of them is enough.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.OpenApi;

using Swashbuckle.AspNetCore.SwaggerGen;

namespace TelnoVik.Talk.Common.Host.Extensions
{
    public static class SwaggerCommonExtensions
    {
        public static void AddInternalApiKeySecurity(this SwaggerGenOptions options)
        {
            // Declares the "X-API-Key" request header, which the description says internal
            // applications send.
            options.AddSecurityDefinition(
                "apiKey",
                new OpenApiSecurityScheme
                    {
                        Type = SecuritySchemeType.ApiKey,
                        In = ParameterLocation.Header,
                        Name = "X-API-Key",
                        Description = "Ключ, используемый внутренними приложениями",
                    });
            // The scope list is empty because API key schemes carry no scopes. The reference is
            // resolved against the document that is passed in when the spec is generated.
            options.AddSecurityRequirement(
                document => new OpenApiSecurityRequirement
                    {
                        {new OpenApiSecuritySchemeReference("apiKey", document), new List<string>()},
                    });
        }

        /// <summary>
        /// Follows the same pattern as the internal key scheme, for a key in the "X-Auth-Token"
        /// header that a domain administrator issues.
        /// </summary>
        public static void AddApplicationTokenSecurity(this SwaggerGenOptions options)
        {
            options.AddSecurityDefinition(
                "xAuthToken",
                new OpenApiSecurityScheme
                    {
                        Type = SecuritySchemeType.ApiKey,
                        In = ParameterLocation.Header,
                        Name = "X-Auth-Token",
                        Description = "Авторизация с помощью апи-ключа, выданного администратором домена",
                    });
            options.AddSecurityRequirement(
                document => new OpenApiSecurityRequirement
                    {
                        {new OpenApiSecuritySchemeReference("xAuthToken", document), new List<string>()},
                    });
        }

        public static void AddUserSessionSecurity(this SwaggerGenOptions options)
        {
            // The name is kept in one local so the definition and the requirement cannot drift
            // apart. The description tells users to enter the Authorization header as "Session
            // {key}".
            var authorizationSchemeName = "userSession";
            options.AddSecurityDefinition(
                authorizationSchemeName,
                new OpenApiSecurityScheme
                    {
                        Type = SecuritySchemeType.ApiKey,
                        In = ParameterLocation.Header,
                        Name = "Authorization",
                        Description = "Авторизация с помощью сессии пользователя. Вводить в формате \"Session {key}\" без кавычек",
                    });
            options.AddSecurityRequirement(
                document => new OpenApiSecurityRequirement
                    {
                        {new OpenApiSecuritySchemeReference(authorizationSchemeName, document), new List<string>()},
                    });
        }

        /// <summary>
        /// authorizationUrl is the endpoint that the implicit flow sends users to. The only scope
        /// offered is "profiles".
        /// </summary>
        public static void AddOAuth2Security(this SwaggerGenOptions options, Uri authorizationUrl)
        {
            options.AddSecurityDefinition(
                "oauth2",
                new OpenApiSecurityScheme
                    {
                        Type = SecuritySchemeType.OAuth2,
                        Flows = new OpenApiOAuthFlows
                            {
                                Implicit = new OpenApiOAuthFlow
                                    {
                                        AuthorizationUrl = authorizationUrl,
                                        Scopes = new Dictionary<string, string>
                                            {
                                                {"profiles", "Staff Profiles"},
                                            },
                                    }
                            }
                    });
            // Unlike the key schemes, this requirement lists the "profiles" scope, so operations
            // are documented as needing that scope granted.
            options.AddSecurityRequirement(
                document => new OpenApiSecurityRequirement
                    {
                        {
                            new OpenApiSecuritySchemeReference("oauth2", document),
                            ["profiles"]
                        }
                    });
        }
    }
}
