/*
 * Not-found exception for users that carries a fixed message plus the domain id and user key, both
 * possibly null; one constructor also logs at Warning with a caller-supplied template, and the
 * extra fields are attached to structured log records.
 */
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Log;

using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace TelnoVik.Talk.Platform.Users.Exception
{
    public class UserNotFoundException : NotFoundException
    {
        public UserNotFoundException(string? domainId, string? userKey, string logMessageTemplate, params object?[] logMessageParameters)
            : base("Пользователь не найден", LogLevel.Warning, logMessageTemplate, logMessageParameters)
        {
            DomainId = domainId;
            UserKey = userKey;
        }

        public UserNotFoundException(string? domainId, string? userKey)
            : base("Пользователь не найден")
        {
            DomainId = domainId;
            UserKey = userKey;
        }

        public string? DomainId { get; }
        public string? UserKey { get; }

        /// <inheritdoc />
        public override void AddLogRecordInfoTo(LogRecordBuilder builder)
        {
            // Base properties are added first, then domainId and userKey are appended to the same
            // builder, null values included.
            base.AddLogRecordInfoTo(builder);
            builder
                .AddProperty("domainId", DomainId)
                .AddProperty("userKey", UserKey);
        }
    }
}
