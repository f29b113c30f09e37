/*
 * Maps an authentication-by-TOTP response to an AuthByTotpResult. CanMap accepts only OK and
 * Forbidden. Map turns OK into a success that carries the deserialized session. A Forbidden with a
 * body becomes a service error built from that body, and a Forbidden without content becomes an
 * Unknown error with one fixed message.
 */
using System.Collections.Generic;
using System.Linq;
using Portal.Auth;
using Portal.ClientEx.Auth.Results;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Auth.Mappers
{
    internal class AuthByTotpResponseMapper : IResponseMapper<AuthByTotpResult>
    {
        public static readonly AuthByTotpResponseMapper Instance = new AuthByTotpResponseMapper();
        private readonly ResponseCode[] responses = {ResponseCode.OK, ResponseCode.Forbidden};

        public bool CanMap(Response response)
            => responses.Contains(response.Code);

        public AuthByTotpResult Map(Response response)
        {
            return response.Code == ResponseCode.OK ?
                AuthByTotpResult.CreateSuccessful(JsonSerializer.Instance.Deserialize<SessionResponse>(response.Content.ToString())) :
                response.HasContent ?
                DeserializeError(response) :
                AuthByTotpResult.CreateError(null, (int)response.Code, ErrorStatus.Unknown,
                    new List<string>
                    {
                        "Неизвестная ошибка при обработке ответа. Ответ не имел контента."
                    }, null);
        }

        private static AuthByTotpResult DeserializeError(Response response)
        {
            var errorResponse = JsonSerializer.Instance.Deserialize<AuthByTotpErrorResponse>(response.Content.ToString());
            // A null message list from the body is replaced with an empty list, and the
            // credential-guard info is copied into the result.
            return AuthByTotpResult.CreateError(null, (int)response.Code, errorResponse.ErrorStatus,
                errorResponse.ErrorMessages ?? new List<string>(), errorResponse.CredentialGuardInfo);
        }
    }
}
