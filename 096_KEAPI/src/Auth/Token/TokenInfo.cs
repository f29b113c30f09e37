/*
 * Get-only holder for a token endpoint result: a status, server messages and the token string,
 * with a readable summary.
 */
namespace KE.API.Auth.Token
{
    public class TokenInfo
    {
        public TokenInfo(string status, string[] messages, string token)
        {
            Status = status;
            Messages = messages;
            Token = token;
        }

        /// <summary>
        /// Example: status "error" with messages ["a", "b"] gives "status = error a, b"; null or
        /// empty messages give just "status = error".
        /// </summary>
        public override string ToString()
        {
            var result = "status = " + Status;
            var messagesStr = Messages == null || Messages.Length == 0 ? "" : " " + string.Join(", ", Messages);
            return result + messagesStr;
        }

        public string Status { get; }
        public string[] Messages { get; }
        public string Token { get; }
    }
}
