/*
 * Provides the standard search panel for SFR reports. It has the same structure as the PFR panel
 * but only four filters: archive option, status, organization and UPFR code. The archive-option
 * filter is built once, after the designer controls exist. The organization control gets the full
 * account list when the data provider activates, and Enter in the code box runs a search.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects.Sfr;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.SfrReport
{
	public partial class SfrSearchViewStandart : SearchViewStandart
	{
		private readonly ArchiveOptionFilter archiveOptionFilter;

		public SfrSearchViewStandart()
		{
			InitializeComponent();

			archiveOptionFilter = new ArchiveOptionFilter(archiveOptionComboBox);
		}

		public override void Activate()
		{
			base.Activate();

			sfrRegNumberFilterControl.Select();
		}

		protected override IUIFilter[] GetFilters()
		{
			List<IUIFilter> filters = new List<IUIFilter>();

			filters.Add(archiveOptionFilter);
			// SfrReportDCStatusFilter is created anew on each call, while archiveOptionFilter and
			// the organization control are reused.
			filters.Add(new SfrReportDCStatusFilter(comboBoxStatus));
			filters.Add(sfrRegNumberFilterControl);
			filters.Add(new TextFilterProviderValues(searchDataProvider, synchronizationContext, comboBoxUpfrCode,
			                                         "любой", LikeCase.Normal, LikeMode.Normal, SfrInspection.UpfrCodeField));

			return filters.ToArray();
		}

		protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
		{
			sfrRegNumberFilterControl.SetAccounts(searchDataProvider.GetAllAccounts());
		}

		/// <summary>
		/// Hooked to comboBoxUpfrCode's KeyDown by the designer partial.
		/// </summary>
		private void control_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				RunSearch();
		}
	}

	/// <summary>
	/// A non-generic subclass so the designer partial can create the SFR status combo box.
	/// </summary>
	public class ComboBoxSfrReportDCStatus : ComboBoxUserFriendly<SfrReportDCStatus>
	{
	}
}
