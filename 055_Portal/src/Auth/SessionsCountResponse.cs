/*
 * Internal reply carrying a single integer count of sessions.
 */
namespace Portal.Auth
{
    internal class SessionsCountResponse
    {
        public int Count { get; set; }
    }
}
