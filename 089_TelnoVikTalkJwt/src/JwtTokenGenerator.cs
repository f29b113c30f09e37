/*
 * Produces a signed JWT string. The factory looks up the requested algorithm, which is initialized
 * with the configured key and handed, with a shared JSON serializer and a base64url encoder, to
 * the JWT library's encoder. Headers come from the configuration, with typ set to JWT when it is
 * absent, and the payload passes through as given.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using JWT;
using JWT.Algorithms;
using TelnoVik.Talk.Jwt.Algorithms;
using TelnoVik.Talk.Jwt.Configuration;

namespace TelnoVik.Talk.Jwt;

public class JwtTokenGenerator : IJwtTokenGenerator
{
    private readonly IJwtAlgorithmFactory _algorithmFactory;
    /// <summary>
    /// Static and stateless, so every generator instance shares one serializer.
    /// </summary>
    private static readonly IJsonSerializer JsonSerializerInstance = new CustomJsonSerializer();
    
    public JwtTokenGenerator(IJwtAlgorithmFactory algorithmFactory)
    {
        _algorithmFactory = algorithmFactory;
    }

    public string Generate(JwtAlgorithms algorithm, JwtTokenConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(configuration.Key, "Ключ для формирования jwt-токенов не задан");

        // Key decoding, algorithm setup and encoder construction all run again on every call.
        var initializedAlgorithm = _algorithmFactory.Get(algorithm).Initialize(configuration.Key);
        var base64UrlEncoder = new JwtBase64UrlEncoder();
        var encoder = new JwtEncoder(initializedAlgorithm, JsonSerializerInstance, base64UrlEncoder);
        
        // Если вдруг не передали заголовок типа токена, JWT -- это дефолт значение, так что добавляем его, если оно не было задано
        var headers = configuration.Headers ?? ImmutableDictionary<string, object>.Empty;
        if (!headers.ContainsKey("typ"))
        {
            // Add returns a new dictionary and leaves the configuration's own Headers unchanged,
            // which is why the result is reassigned.
            headers = headers.Add("typ", "JWT");
        }
        
        return encoder.Encode(headers, configuration.Payload, configuration.Key); 
    }

    private sealed class CustomJsonSerializer : IJsonSerializer
    {
        /// <summary>
        /// PropertyNamingPolicy does not rename dictionary keys, so header and claim names such as
        /// typ or iat are written exactly as given. camelCase applies only to object properties and
        /// enum values.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            Converters =
            {
                new JsonStringEnumConverter(JsonNamingPolicy.CamelCase)
            }
        };

        public string Serialize(object obj) => JsonSerializer.Serialize(obj, Options);
        public object Deserialize(Type type, string json) => JsonSerializer.Deserialize(json, type, Options)!;
    }
}
