/*
 * Turns a raw auth-service response into a token string. The body is deserialized into TokenInfo
 * through the injected JSON wrapper. An ok status yields the token, while any other status or
 * unparseable data ends in an AuthenticationException.
 */
using System;
using System.Text;
using KE.API.Auth.Common;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.GUIControls;
using TelnoVik.LIT.KELite.Tools.Json;

namespace KE.API.Auth.Token
{
    public class TokenParser : ITokenParser
    {
        private readonly IJsonSerializerWrapper jsonSerializerWrapper;
        public TokenParser(IJsonSerializerWrapper jsonSerializerWrapper)
        {
            this.jsonSerializerWrapper = jsonSerializerWrapper ?? throw new ArgumentNullException(nameof(jsonSerializerWrapper));
        }

        public string Parse(IDataWithSize data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            var tokenInfo = ParseTokenInfo(data);
            // The status match is case-insensitive, so "OK" and "Ok" also succeed; the Token value
            // is returned as it came.
            if (string.Equals(tokenInfo.Status, "ok", StringComparison.InvariantCultureIgnoreCase))
                return tokenInfo.Token;

            // The failure text has four lines: a heading, the server messages joined with ", ", a
            // help-topic reference, and the raw status in quotes, e.g. status = 'error'.
            var errMessageBuilder = new StringBuilder();
            errMessageBuilder.AppendLine("Ошибка авторизации по токену");
            errMessageBuilder.AppendLine(tokenInfo.Messages.JoinStrings(", "));
            errMessageBuilder.AppendLine("Инструкция по исправлению: " + TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpTopics.WWW_CertificateInvalid);
            errMessageBuilder.AppendLine("Техническая информация: status = '" + tokenInfo.Status + "'");

            throw new AuthenticationException(errMessageBuilder.ToString());
        }

        private TokenInfo ParseTokenInfo(IDataWithSize data)
        {
            // Any deserialization exception is wrapped, so parse failures surface as
            // AuthenticationException with the original kept as the inner exception.
            try
            {
                return jsonSerializerWrapper.Deserialize<TokenInfo>(data);
            }
            catch (Exception e)
            {
                throw new AuthenticationException("Ошибка авторизации по токену. Невозможно разобрать ответ сервера", e);
            }
        }
    }
}
