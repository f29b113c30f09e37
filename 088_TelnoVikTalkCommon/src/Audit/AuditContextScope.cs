/*
 * Keeps the current audit data in an AsyncLocal, so it flows into async continuations started
 * afterwards. Create sets the value, and disposing the scope clears it.
 */
using System.Threading;

namespace TelnoVik.Talk.Common.Audit
{
    public class AuditContextScope : IDisposable
    {
        public static AuditData? Current { get { return AuditData.Value; } }

        private static readonly AsyncLocal<AuditData?> AuditData = new();

        private AuditContextScope(AuditData auditDat)
        {
            AuditData.Value = auditDat;
        }

        public static AuditContextScope Create(AuditData auditData)
        {
            return new AuditContextScope(auditData);
        }

        public void Dispose()
        {
            // This sets null instead of restoring an earlier value, so an outer scope's data is
            // gone once an inner scope ends.
            AuditData.Value = null;
        }
    }
}
