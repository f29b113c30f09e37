/*
 * Wraps an OrganizationFilter control under two operators for matching or not matching
 * organization requisites. Query building, selection and default state are all forwarded to that
 * control.
 */
using System;

using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class OrganizationAdvancedFilter : AbstractOperatorUIFilter
    {
        public OrganizationAdvancedFilter(OperatorFilterContainer operatorFilterContainer, string fieldFriendlyName, OrganizationFilter filter) : base(operatorFilterContainer, fieldFriendlyName)
        {
            organizationFilter = filter;
        }

        public override void PlaceControls(int width)
        {
            organizationFilter.Width = width;
            SqlOperatorControl.Clear();
            SqlOperatorControl.Add("Равно", SqlOperator.OrgRequisitesEquals);
            SqlOperatorControl.Add("Не равно", SqlOperator.OrgRequisitesNotEquals);
            // Uses the base class's container property, since this class keeps no container field
            // of its own.
            OperatorFilterContainer.AddControl(organizationFilter);
        }

        public override DbExpression GetDbExpression()
        {
            // Only the two organization-requisites operators are offered, so the cast to
            // SqlOperator holds.
            return organizationFilter.GetDbExpression((SqlOperator)SelectedOperator);
        }

        public override void Select()
        {
            organizationFilter.Select();
        }

        public override void DeSelect()
        {
            organizationFilter.DeSelect();
        }

        public override void SelectDefault()
        {
            organizationFilter.SelectDefault();
        }
        #region Not equal actions

        public override string GetFilterDescription()
        {
            // The description is the operator caption plus the organization control's Text.
            return SqlOperatorControl.Text + " " + organizationFilter.Text;
        }

        /// <summary>
        /// Counts as an equality filter only for OrgRequisitesEquals, the "equal" choice offered
        /// here.
        /// </summary>
        public override bool IsEqualToSelected
        {
            get { return SelectedOperator.Equals(SqlOperator.OrgRequisitesEquals); }
        }

        #endregion

        private readonly OrganizationFilter organizationFilter;
    }
}
