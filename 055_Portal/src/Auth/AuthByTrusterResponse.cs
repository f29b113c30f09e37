/*
 * Internal reply holding the single Key string returned by truster authentication.
 */
namespace Portal.Auth
{
    internal class AuthByTrusterResponse
    {
        public string Key { get; set; }
    }
}
