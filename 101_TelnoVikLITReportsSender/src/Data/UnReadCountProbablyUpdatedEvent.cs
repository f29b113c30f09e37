using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Data
{
    /// <summary>The number of unread active docflows of a kind may have changed; it is now UnReadCount.</summary>
    public class UnReadCountProbablyUpdatedEvent
    {
        public UnReadCountProbablyUpdatedEvent(DCType dcType, int unReadCount)
        {
            DCType = dcType;
            UnReadCount = unReadCount;
        }

        public DCType DCType { get; }
        public int UnReadCount { get; }
    }
}
