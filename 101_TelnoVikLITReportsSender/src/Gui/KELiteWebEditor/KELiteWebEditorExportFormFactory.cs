using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors;
using TelnoVik.LIT.KELite.Core.KELiteWebEditorTasks.DB;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor.Metrics;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor
{
    /// <summary>The window that hands a report to the web editor, one a report, each with the metrics' event of its own.</summary>
    public class KELiteWebEditorExportFormFactory : IKELiteWebEditorExportFormFactory
    {
        public KELiteWebEditorExportFormFactory([NotNull] IKELiteWebEditorExportFormMainDocumentInformationProvider mainDocumentInformationProvider,
                                                [NotNull] IKELiteWebEditorExportFormOrganizationInformationProvider organizationInformationProvider,
                                                [NotNull] IKELiteWebEditorService keLiteWebEditorService,
                                                [NotNull] IBrowser browser,
                                                [NotNull] IDBQueryExecutor dbQueryExecutor,
                                                [NotNull] IKELiteWebEditorFormMetricsSender metricsSender)
        {
            this.mainDocumentInformationProvider = mainDocumentInformationProvider ?? throw new ArgumentNullException(nameof(mainDocumentInformationProvider));
            this.organizationInformationProvider = organizationInformationProvider ?? throw new ArgumentNullException(nameof(organizationInformationProvider));
            this.keLiteWebEditorService = keLiteWebEditorService ?? throw new ArgumentNullException(nameof(keLiteWebEditorService));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            this.dbQueryExecutor = dbQueryExecutor ?? throw new ArgumentNullException(nameof(dbQueryExecutor));
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        public KELiteWebEditorExportForm Create(IDC dc)
        {
            return new KELiteWebEditorExportForm(dc, mainDocumentInformationProvider, organizationInformationProvider, keLiteWebEditorService, browser,
                                                 dbQueryExecutor, metricsSender, Guid.NewGuid());
        }

        private readonly IKELiteWebEditorExportFormMainDocumentInformationProvider mainDocumentInformationProvider;
        private readonly IKELiteWebEditorExportFormOrganizationInformationProvider organizationInformationProvider;
        private readonly IKELiteWebEditorService keLiteWebEditorService;
        private readonly IBrowser browser;
        private readonly IDBQueryExecutor dbQueryExecutor;
        private readonly IKELiteWebEditorFormMetricsSender metricsSender;
    }

    /// <summary>The report's line of the window: primary or corrective (a tax report) and the period it is for.</summary>
    public class KELiteWebEditorExportFormMainDocumentInformationProvider : IKELiteWebEditorExportFormMainDocumentInformationProvider
    {
        public string GetFnsMainDocumentInformation(IFns534ReportDC dc)
        {
            var report = ((IFnsReportDC)dc).GetReport();
            return Join(report.PrizVidDoc, "за " + PeriodDescription.GetDescription(new KELiteDatePeriod {Begin = report.PeriodOtchStart, End = report.PeriodOtchFinish}));
        }

        public string GetStatMainDocumentInformation(IStatReportDC dc)
        {
            var report = dc.GetReport();
            var period = !string.IsNullOrEmpty(report.PeriodDescription)
                             ? report.PeriodDescription
                             : report.BeginPeriod.HasValue && report.EndPeriod.HasValue
                                 ? PeriodDescription.GetDescription(new KELiteDatePeriod {Begin = report.BeginPeriod.Value, End = report.EndPeriod.Value})
                                 : string.Empty;
            return period.Length == 0 ? string.Empty : "за " + period;
        }

        internal static string Join(params string[] parts) => string.Join(", ", parts.Where(part => !string.IsNullOrWhiteSpace(part)));
    }

    /// <summary>The organization's line of the window: its name as the report gives it and its codes (INN and KPP, or OKPO).</summary>
    public class KELiteWebEditorExportFormOrganizationInformationProvider : IKELiteWebEditorExportFormOrganizationInformationProvider
    {
        public string GetFnsOrganizationInformation(IFns534ReportDC dc)
        {
            var report = ((IFnsReportDC)dc).GetReport();
            return KELiteWebEditorExportFormMainDocumentInformationProvider.Join(
                string.IsNullOrEmpty(report.FullName) ? dc.Organization?.Title : report.FullName,
                string.IsNullOrEmpty(report.Inn) ? null : "ИНН " + report.Inn,
                string.IsNullOrEmpty(report.Kpp) ? null : "КПП " + report.Kpp);
        }

        public string GetStatOrganizationInformation(IStatReportDC dc)
        {
            var okpo = dc.GetReport().Okpo ?? dc.Organization?.Okpo;
            return KELiteWebEditorExportFormMainDocumentInformationProvider.Join(dc.Organization?.Title, string.IsNullOrEmpty(okpo) ? null : "ОКПО " + okpo);
        }
    }
}
