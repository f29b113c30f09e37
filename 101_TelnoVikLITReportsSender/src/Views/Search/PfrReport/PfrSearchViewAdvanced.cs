/*
 * Builds the advanced-search filter list for PFR reports. Each entry pairs a caption with a filter
 * over report, inspection or bunch-document fields. One organization filter lives for the whole
 * life of the view. The data-provider activation hook loads it with accounts, so that filter has
 * its account list before it is used. The filters come back in this order: code, organization,
 * reporting period, form, send date and status.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.Search.Advanced;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.PfrReport
{
	internal class PfrSearchViewAdvanced : SearchViewAdvancedBase
	{
		/// <summary>
		/// Created once and reused by every GetFilters call, so the accounts loaded on activation
		/// stay with the organization filter the user sees.
		/// </summary>
		private readonly OrganizationFilter organizationFilter;

		public PfrSearchViewAdvanced()
		{
			organizationFilter = new PfrRegNumberFilter();
		}

		protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
		{
			// The provider is cast to SearchDataProvider, so activating with any other
			// IDCDataProvider throws an InvalidCastException here.
			organizationFilter.SetAccounts(((SearchDataProvider)dataProvider).GetAllAccounts());
		}

		protected override List<IAdvancedUIFilter> GetFilters()
		{
			// A new list, with new combo boxes for the text and status filters, is built on each
			// call. Only organizationFilter carries state from one call to the next.
			List<IAdvancedUIFilter> filters = new List<IAdvancedUIFilter>();
			
			ComboBox cbListCodUpfr = new ComboBox();
			filters.Add(new TextAdvancedFilter(operatorFilterContainer,
			                                   "Код КО", new TextFilterProviderValues(searchDataProvider, synchronizationContext, cbListCodUpfr,
			                                                                          "любой", LikeCase.Normal, LikeMode.Normal, PFRInspection.UpfrCodeField)));
			filters.Add(new OrganizationAdvancedFilter(operatorFilterContainer, "Организация", organizationFilter));
			// Qualified with Advanced because the Standart namespace, also imported here, is used
			// for other filter types in this file.
			filters.Add(new Advanced.PeriodFilter(operatorFilterContainer, PFRReportDC.PeriodOtchStartField, PFRReportDC.PeriodOtchFinishField, "Отчетный период"));
			ComboBox cbListFormName = new ComboBox();
			filters.Add(new TextAdvancedFilter(operatorFilterContainer, "Форма", new PfrFormNameFilter(cbListFormName)));
			filters.Add(new DateTimeAdvancedFilter(operatorFilterContainer, DC.SendTimeField, "Дата отправки"));
			ComboBoxPfrReportDCStatus cbListStatus = new ComboBoxPfrReportDCStatus();
			filters.Add(new EnumAdvancedFilter<PFRReportDCStatus>(operatorFilterContainer, "Статус", new PfrReportDCStatusFilter(cbListStatus)));
			return filters;
		}
	}
}
