/*
 * Pairs a sequence of events with a separate long total count.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.AuditLog.Entities
{
    public class AuditLogResponse
    {
        public long TotalCount { get; set; }
        public IEnumerable<AuditLogEvent> Events { get; set; }
    }
}
