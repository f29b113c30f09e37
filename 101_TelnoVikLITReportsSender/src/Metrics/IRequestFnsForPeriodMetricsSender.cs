/*
 * Sends settings statistics and a button-click event for a DCType; marked Obsolete, so every use
 * of this interface is flagged at build time.
 */
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Metrics;

namespace TelnoVik.LIT.ReportsSender.Metrics
{
    [Obsolete("petrov. Это временная метрика, чтобы понять используем ли мы RequestFnsPackagesForPeriodAction")]
    public interface IRequestFnsForPeriodMetricsSender
    {
        void TrySubmitSettingsStatistics();
        void TrySubmitRequestPackagesForPeriodButtonClickEvent(DCType dcType);
    }
}
