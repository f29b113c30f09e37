/*
 * Tries to submit an open click, tagged by calling view, and an upload completion with status,
 * duration and logs size.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.Metrics;

namespace TelnoVik.LIT.ReportsSender.Support.Metrics
{
    public interface ISupportMetricsSender
    {
        void TrySubmitClickOpen(MetricsConstant.Event.View caller);
        void TrySubmitUploadFilesCompleted(UploadStatus uploadStatus, TimeSpan timeSpent, long logsSize);
    }
}
