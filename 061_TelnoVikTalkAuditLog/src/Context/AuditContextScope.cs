/*
 * Stores an AuditData in an AsyncLocal when Create builds a scope and sets it to null on Dispose.
 * Current reads that value anywhere within the same async flow.
 */
using System;
using System.Threading;

namespace TelnoVik.Talk.AuditLog.Context
{
    public class AuditContextScope : IDisposable
    {
        private static readonly AsyncLocal<AuditData> AuditData = new();
        public static AuditData Current => AuditData.Value;

        private AuditContextScope(AuditData auditDat)
        {
            AuditData.Value = auditDat;
        }

        public static AuditContextScope Create(AuditData auditData) => new(auditData);

        public void Dispose()
        {
            // Clears the value rather than restoring an earlier one. After an inner scope is
            // disposed, Current is null even if an outer scope is still open.
            AuditData.Value = null;
        }
    }
}
