/*
 * Contract for recording one AuditLogEvent; WriteEvent is synchronous and returns nothing.
 */
using TelnoVik.Talk.AuditLog.Entities;

namespace TelnoVik.Talk.AuditLog.Services
{
    public interface IAuditLogWriter
    {
        public void WriteEvent(AuditLogEvent logEvent);
    }
}
