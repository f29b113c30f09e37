/*
 * Immutable pair of a Sid and a refresh token. Both are tagged as optional query parameters named
 * auth.sid and refresh-token.
 */
using Portal.DataModel.RequestBuilding;

namespace Portal.Auth
{
    public class RefreshSessionRequest
    {
        /// <summary>
        /// The refresh token defaults to null, and neither argument is checked, so a null Sid is
        /// stored as it is.
        /// </summary>
        public RefreshSessionRequest(string sid, string refreshToken = null)
        {
            Sid = sid;
            RefreshToken = refreshToken;
        }

        [RequestParameterProperties(RequestVariableLocation.Query, uriPattern: "auth.sid", isRequired: false)]
        public string Sid { get; }

        [RequestParameterProperties(RequestVariableLocation.Query, "refresh-token", false)]
        public string RefreshToken { get; }
    }
}
