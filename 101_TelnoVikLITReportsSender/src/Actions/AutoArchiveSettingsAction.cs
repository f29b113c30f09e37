/*
 * Menu action that opens the auto-archive settings dialog modally, passing the settings provider
 * and the type permissions; the dialog result is not examined. Unlike the other archive actions
 * here, its base action gets no circulation type.
 */
using System;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Actions
{
	public class AutoArchiveSettingsAction : MainFormAction
	{
        public AutoArchiveSettingsAction(IReportsSenderSettingsProvider reportsSenderSettingsProvider, IEmbargoDetector embargoDetector, [NotNull] IDCTypesPermissions dcTypesPermissions)
			: base("Автоархивация", "Настройка автоархивации отчетов", false, embargoDetector) 
		{
			this.reportsSenderSettingsProvider = reportsSenderSettingsProvider;
			// A null permissions object fails here, at construction, not later when the dialog
			// opens.
			this.dcTypesPermissions = dcTypesPermissions ?? throw new ArgumentNullException(nameof(dcTypesPermissions));
		}

		protected override void ExecuteInternal()
		{
			new AutoArchiveSettingsDialog(reportsSenderSettingsProvider, dcTypesPermissions).ShowDialog();
		}

		private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private readonly IDCTypesPermissions dcTypesPermissions;
    }
}
