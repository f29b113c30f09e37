/*
 * Contract for fetching one domain's events between two times, paged by offset and limit.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.AuditLog.Entities;

namespace TelnoVik.Talk.AuditLog.Services
{
    public interface IAuditLogReader
    {
        Task<AuditLogResponse> GetEvents(string domainId, DateTime startTime, DateTime endTime, int offset, int limit);
    }
}
