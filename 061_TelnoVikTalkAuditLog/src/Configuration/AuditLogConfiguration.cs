/*
 * Plain settings object holding init-only host, login, password and index template strings, with
 * no validation here.
 */
namespace TelnoVik.Talk.AuditLog.Configuration
{
    public class AuditLogConfiguration
    {
        public string Host { get; init; }
        public string Login { get; init; }
        public string Password { get; init; }
        public string IndexTemplate { get; init; }
    }
}
