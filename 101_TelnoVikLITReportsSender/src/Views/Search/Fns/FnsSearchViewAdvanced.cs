/*
 * Builds the advanced search screen for FNS reports from a list of operator-based filters: KO
 * code, INN-KPP, reporting period, form, send date, KND, organization and status. The organization
 * and status filters are created once in the constructor and kept in fields, and the list wraps
 * these same instances. Data-provider activation loads the account list into the organization
 * filter. Add and Remove on the base are overridden to track which DbExpression came from the
 * status filter, together with the combo text and operator chosen when it was added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Advanced;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns
{
    internal class FnsSearchViewAdvanced : SearchViewAdvancedBase
    {
        public FnsSearchViewAdvanced()
        {
            // Matches organizations by the report's INN and KPP fields; accounts are loaded into
            // it later, when the data provider is activated.
            organizationFilter = new OrganizationInnKppFilter(Report.innField, Report.kppField);
            statusFilter = new FnsReportDC534StatusFilter(new ComboBoxUserFriendly<Fns534ReportDCStatus>());
        }

        /// <summary>
        /// The provider is cast to SearchDataProvider, so any other IDCDataProvider would make the
        /// cast throw an InvalidCastException.
        /// </summary>
        protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
        {
            organizationFilter.SetAccounts(((SearchDataProvider)dataProvider).GetAllAccounts());
        }

        /// <summary>
        /// Each filter sits in its own block so that each one gets a fresh ComboBox, and a local
        /// name can be reused in the next block. The order of adds is the order of this list.
        /// </summary>
        protected override List<IAdvancedUIFilter> GetFilters()
        {
            var filters = new List<IAdvancedUIFilter>();
            {
                ComboBox comboBox = new ComboBox();
                // The KO code text is matched against both the report's idPol field and the
                // inspection code field, with values drawn from the search data provider.
                filters.Add(new TextAdvancedFilter(
                                operatorFilterContainer,
                                "Код КО",
                                new TextFilterProviderValues(
                                    searchDataProvider,
                                    synchronizationContext,
                                    comboBox,
                                    "любая",
                                    LikeCase.Normal,
                                    LikeMode.Normal,
                                    Report.idPolField,
                                    Inspection.InspectionCodeField
                                    )));
            }
            {
                ComboBox comboBoxInnKpp = new ComboBox();
                // The INN-KPP text filter gets an empty alias array, so only typed text is used.
                filters.Add(new InnKppAdvancedFilter(
                                operatorFilterContainer,
                                "ИНН-КПП",
                                new TextFilter(comboBoxInnKpp, new string[] { }, "любые", LikeCase.Normal,
                                               LikeMode.Normal, Report.innField, Report.kppField),
                                Report.innField,
                                Report.kppField));
            }
            {
                filters.Add(new Advanced.PeriodFilter(
                                operatorFilterContainer,
                                Report.periodOtchStartField,
                                Report.periodOtchFinishField,
                                "Отчетный период"));
            }
            {
                ComboBox comboBox = new ComboBox();
                // Passing true adds the "любая" entry, and the aliases come from FormKndMapping.
                // Choosing an alias therefore searches by KND, as set up in FnsFormNameTextFilter.
                filters.Add(new TextAdvancedFilter(
                                operatorFilterContainer,
                                "Отчетная форма",
                                new FnsFormNameTextFilter(
                                    comboBox,
                                    true,
                                    FormKndMapping.Instance.Forms)));
            }
            {
                filters.Add(new DateTimeAdvancedFilter(
                                operatorFilterContainer,
                                DC.SendTimeField,
                                "Дата отправки"));
            }
            {
                ComboBox comboBox = new ComboBox();
                filters.Add(new TextAdvancedFilter(
                                operatorFilterContainer,
                                "КНД",
                                new TextFilterProviderValues(
                                    searchDataProvider,
                                    synchronizationContext,
                                    comboBox,
                                    "любой",
                                    LikeCase.Normal,
                                    LikeMode.Normal,
                                    Report.kndField
                                    )));
            }
            // Both of these reuse the constructor-built instances, so accounts set on activation
            // and the status combo are shared with this list.
            filters.Add(new OrganizationAdvancedFilter(operatorFilterContainer, "Организация", organizationFilter));
            filters.Add(new EnumAdvancedFilter<Fns534ReportDCStatus>(operatorFilterContainer, "Статус", statusFilter));

            return filters;
        }

        /// <summary>
        /// After the base adds the expression, an expression from the status filter is remembered
        /// with the status combo's current text and operator. A later status add replaces the
        /// earlier record.
        /// </summary>
        protected override void Add(DbExpression dbExpression, IAdvancedUIFilter expressionFilter)
        {
            base.Add(dbExpression, expressionFilter);

            if (expressionFilter is EnumAdvancedFilter<Fns534ReportDCStatus>)
            {
                Enum statusOperatoribute = (expressionFilter as EnumAdvancedFilter<Fns534ReportDCStatus>).GetOperator();
                statusFilterText = new KELiteTuple<DbExpression, string, Enum>(dbExpression, statusFilter.ComboBox.Text, statusOperatoribute);
            }
        }

        /// <summary>
        /// Each item is cast to ListViewItem, and its Tag must hold a DbExpression. The stored
        /// status record is dropped only when its exact expression instance is among the removed
        /// items, compared by reference. The base removal runs afterwards.
        /// </summary>
        protected override void Remove(ICollection items)
        {
            foreach (ListViewItem tag in items)
            {
                DbExpression dbExpression = (DbExpression)tag.Tag;

                if (statusFilterText != null && ReferenceEquals(statusFilterText.Item1, dbExpression))
                {
                    statusFilterText = null;
                }
            }

            base.Remove(items);
        }

        private readonly FnsReportDC534StatusFilter statusFilter;
        private readonly OrganizationFilter organizationFilter;
        /// <summary>
        /// Holds the status expression, combo text and operator from the latest status add, or null
        /// when none is present or it was removed.
        /// </summary>
        private KELiteTuple<DbExpression, string, Enum> statusFilterText;
    }
}
