/*
 * Issues and checks ES256-signed JWTs for simultaneous translation. The base64 EC private key from
 * configuration is imported lazily into cached parameters, and the public parameters and SPKI are
 * derived from those. Each sign or verify call builds short-lived ECDsa instances from the cached
 * parameters and disposes them afterwards. GenerateToken and GenerateCapability differ in issuer,
 * claims and expiry, and TryValidateToken accepts only tokens carrying Issuer, mapping their
 * claims back to a record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

using JWT;
using JWT.Algorithms;
using JWT.Serializers;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Jwt;
using TelnoVik.Talk.Rooms.Translation.Configuration;
using TelnoVik.Talk.Rooms.Translation.Entities;

namespace TelnoVik.Talk.Rooms.Translation.Services
{
    public class SimultaneousTranslationTokenService : ISimultaneousTranslationTokenService
    {
        /// <summary>
        /// TryValidateToken requires this issuer; capabilities carry CapabilityIssuer instead, so
        /// validating one through this service returns false.
        /// </summary>
        public const string Issuer = "talk.simultaneous-translation";
        public const string CapabilityIssuer = "talk.simultaneous-translation-capability";

        /// <summary>
        /// Capabilities issued at 10:00 UTC expire at 10:00 UTC the next day.
        /// </summary>
        private static readonly TimeSpan CapabilityLifetime = TimeSpan.FromHours(24);
        private static readonly IJsonSerializer JsonSerializer = new JsonNetSerializer();
        private static readonly IDateTimeProvider DateTimeProvider = new UtcDateTimeProvider();
        private static readonly IBase64UrlEncoder Base64UrlEncoder = new JwtBase64UrlEncoder();

        private readonly SimultaneousTranslationTokenConfiguration _configuration;
        private readonly ILogger<SimultaneousTranslationTokenService> _logger;
        /// <summary>
        /// Lazy, so a missing or malformed SigningKey fails only when a key is first needed, not
        /// when the service is constructed.
        /// </summary>
        private readonly Lazy<ECParameters> _privateKeyParams;
        private readonly Lazy<ECParameters> _publicKeyParams;
        private readonly Lazy<string> _publicKeySpki;

        public SimultaneousTranslationTokenService(
            SimultaneousTranslationTokenConfiguration configuration,
            ILogger<SimultaneousTranslationTokenService> logger)
        {
            _configuration = configuration;
            _logger = logger;
            _privateKeyParams = new Lazy<ECParameters>(() => ImportPrivateParams(_configuration.SigningKey));
            _publicKeyParams = new Lazy<ECParameters>(() =>
            {
                // The temporary ECDsa is disposed here; only the exported public parameters
                // outlive it.
                using var ecdsa = ECDsa.Create(_privateKeyParams.Value);
                return ecdsa.ExportParameters(false);
            });
            _publicKeySpki = new Lazy<string>(() =>
            {
                using var ecdsa = ECDsa.Create(_privateKeyParams.Value);
                return Convert.ToBase64String(ecdsa.ExportSubjectPublicKeyInfo());
            });
        }

        public string GenerateToken(string roomName, string languageFrom, string languageTo, string email)
        {
            // GenerateCapability passes an expiry where this call passes null. The extra claims
            // repeat roomName and email under the exact keys TryValidateToken reads back.
            var payload = new JwtPayload(
                Issuer,
                roomName,
                email,
                DateTimeOffset.UtcNow,
                null,
                new Dictionary<string, object>
                {
                    ["roomName"] = roomName,
                    ["languageFrom"] = languageFrom,
                    ["languageTo"] = languageTo,
                    ["email"] = email,
                }
            );
            return EncodePayload(payload);
        }

        public string GenerateCapability(SimultaneousTranslationCapabilityClaims claims)
        {
            var now = DateTimeOffset.UtcNow;
            // now is read once so the issue time and expiry differ by exactly CapabilityLifetime.
            var payload = new JwtPayload(
                CapabilityIssuer,
                claims.RoomName,
                claims.ParticipantId,
                now,
                now.Add(CapabilityLifetime),
                CreateCapabilityAdditionalClaims(claims)
            );
            return EncodePayload(payload);
        }

        /// <summary>
        /// Any decode, signature, time or claim failure yields false instead of an exception; only
        /// exceptions are logged, and an issuer mismatch is not.
        /// </summary>
        public bool TryValidateToken(string token, [NotNullWhen(true)] out SimultaneousTranslationTokenClaims? claims)
        {
            try
            {
                // Time-based claims are checked against the current UTC time.
                var validator = new JwtValidator(JsonSerializer, DateTimeProvider);
                using var publicKey = ECDsa.Create(_publicKeyParams.Value);
                using var privateKey = ECDsa.Create(_privateKeyParams.Value);
                var algorithm = new ES256Algorithm(publicKey, privateKey);
                var decoder = new JwtDecoder(JsonSerializer, validator, Base64UrlEncoder, algorithm);
                // The true argument requests verification through the ES256 algorithm built above.
                var payload = decoder.DecodeToObject<Dictionary<string, object>>(token, _configuration.SigningKey, true);
                if (!payload.TryGetValue("iss", out var issuerObj) || issuerObj.ToString() != Issuer)
                {
                    claims = null;
                    return false;
                }
                // A token missing roomName, languageFrom, languageTo or email makes the indexer
                // throw KeyNotFoundException, which the catch turns into false.
                claims = new SimultaneousTranslationTokenClaims(
                    payload["roomName"].ToString()!,
                    payload["languageFrom"].ToString()!,
                    payload["languageTo"].ToString()!,
                    payload["email"].ToString()!
                );
                return true;
            }
            catch (Exception exception)
            {
                _logger.LogWarning(exception, "Ошибка декодирования jwt-токена");
                claims = null;
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the key cannot be imported or exported, for
        /// example when SigningKey is not valid base64.
        /// </summary>
        public string? GetPublicKeySpki()
        {
            try
            {
                return _publicKeySpki.Value;
            }
            catch (Exception exception)
            {
                _logger.LogWarning(exception, "Не удалось получить публичный ключ синхронного переводчика в SPKI");
                return null;
            }
        }

        private string EncodePayload(JwtPayload payload)
        {
            // The header carries typ explicitly; the payload is signed with the configured key via
            // ES256.
            var headers = System.Collections.Immutable.ImmutableDictionary<string, object>.Empty
                .Add("typ", "JWT");
            using var publicKey = ECDsa.Create(_publicKeyParams.Value);
            using var privateKey = ECDsa.Create(_privateKeyParams.Value);
            var encoder = new JwtEncoder(new ES256Algorithm(publicKey, privateKey), JsonSerializer, Base64UrlEncoder);
            return encoder.Encode(headers, payload.ToImmutableDictionary(), _configuration.SigningKey);
        }

        /// <summary>
        /// The four required claims are always present. UserKey, AnonymousId and Email are added
        /// only when non-null, so an absent value leaves no key rather than a null one. A record
        /// with only Email set gives five entries.
        /// </summary>
        private static Dictionary<string, object> CreateCapabilityAdditionalClaims(SimultaneousTranslationCapabilityClaims claims)
        {
            var result = new Dictionary<string, object>
            {
                ["roomName"] = claims.RoomName,
                ["participantId"] = claims.ParticipantId,
                ["languageFrom"] = claims.LanguageFrom,
                ["languageTo"] = claims.LanguageTo,
            };
            if (claims.UserKey != null)
                result["userKey"] = claims.UserKey;
            if (claims.AnonymousId != null)
                result["anonymousId"] = claims.AnonymousId;
            if (claims.Email != null)
                result["email"] = claims.Email;
            return result;
        }

        /// <summary>
        /// Expects base64 of a DER SEC 1 ECPrivateKey; other formats make ImportECPrivateKey throw.
        /// Exporting with true keeps the private scalar, which signing needs.
        /// </summary>
        private static ECParameters ImportPrivateParams(string base64Key)
        {
            var keyBytes = Convert.FromBase64String(base64Key);
            using var ecdsa = ECDsa.Create();
            ecdsa.ImportECPrivateKey(keyBytes, out _);
            return ecdsa.ExportParameters(true);
        }
    }
}
