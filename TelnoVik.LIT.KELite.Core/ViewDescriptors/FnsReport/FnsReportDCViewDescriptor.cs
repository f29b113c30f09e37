// TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsReport: a tax report's docflow as the report lists show it.
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsReport
{
    public interface IFnsReportDCViewDescriptor : IDCViewDescriptor
    {
        string FormName { get; }
        string KND { get; }
        /// <summary>"первичный" or "корректирующий".</summary>
        string PrizVidDok { get; }
        DateTime BeginPeriod { get; }
        DateTime EndPeriod { get; }
        string ReportInn { get; }
        string ReportKpp { get; }
        /// <summary>The taxpayer's name as the report states it.</summary>
        string ReportFullName { get; }
        /// <summary>The code of the inspection the report is addressed to.</summary>
        string InspectionCode { get; }
        /// <summary>Where the printed form is.</summary>
        PrintFormStatus PrintStatus { get; }
        /// <summary>The code of the inspection the report is for, when it is not the one it is addressed to; empty otherwise.</summary>
        string TerritorialInspCode { get; }
    }

    /// <summary>The report's values, read from its report document when the descriptor is made.</summary>
    public class FnsReportDCViewDescriptor : DCViewDescriptor, IFnsReportDCViewDescriptor
    {
        public FnsReportDCViewDescriptor(IFnsReportDC dc) : base(dc)
        {
            var report = dc.GetReport();
            FormName = report.FormName;
            KND = report.Knd;
            PrizVidDok = report.PrizVidDoc;
            BeginPeriod = report.PeriodOtchStart;
            EndPeriod = report.PeriodOtchFinish;
            ReportInn = report.Inn;
            ReportKpp = report.Kpp;
            ReportFullName = report.FullName;
            InspectionCode = report.IdPol;
            TerritorialInspCode = string.IsNullOrEmpty(report.KodNo) || report.KodNo == report.IdPol ? string.Empty : report.KodNo;
        }

        public string FormName { get; }
        public string KND { get; }
        public string PrizVidDok { get; }
        public DateTime BeginPeriod { get; }
        public DateTime EndPeriod { get; }
        public string ReportInn { get; }
        public string ReportKpp { get; }
        public string ReportFullName { get; }
        public string InspectionCode { get; }
        public string TerritorialInspCode { get; }
    }

    /// <summary>The tax reports of both orders.</summary>
    public class FnsReportDescriptorsFactory : DescriptorsFactory<IFnsReportDC>
    {
        public override DCType DCType => DCType.Fns;

        protected override IDCViewDescriptor CreateDescriptor(IFnsReportDC dc) => new FnsReportDCViewDescriptor(dc);
    }
}
