/*
 * Wraps a TextFilter's input control under three operators: equal, not equal and empty. Choosing
 * Empty disables the text input through the change handler, and RemoveControls re-enables it.
 * Empty is handled by TextFilter.GetEmptyDbExpression. The other operators are passed to
 * TextFilter as SqlOperator, and InnKppAdvancedFilter builds on these members.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class TextAdvancedFilter : AbstractOperatorUIFilter
    {
        public TextAdvancedFilter(OperatorFilterContainer operatorFilterContainer, string fieldFriendlyName, TextFilter textFilter) : base(operatorFilterContainer, fieldFriendlyName)
        {
            TextFilter = textFilter;
        }

        public override void PlaceControls(int width)
        {
            TextFilter.InnerControl.Width = width;
            SqlOperatorControl.Clear();
            // Equality here uses the OrgRequisitesEquals and OrgRequisitesNotEquals values, and
            // IsEqualToSelected checks against the same value.
            SqlOperatorControl.Add("Равно", SqlOperator.OrgRequisitesEquals);
            SqlOperatorControl.Add("Не равно", SqlOperator.OrgRequisitesNotEquals);
            SqlOperatorControl.Add("Пусто", AdditionalOperator.Empty);
            OperatorFilterContainer.AddControl(TextFilter.InnerControl);
            // Subscribed after the items are added, and detached in RemoveControls.
            SqlOperatorControl.SelectedIndexChanged += SqlOperatorControl_SelectedIndexChanged;
        }

        public override void RemoveControls()
        {
            OperatorFilterContainer.RemoveControls();
            SqlOperatorControl.SelectedIndexChanged -= SqlOperatorControl_SelectedIndexChanged;
            // Undoes any disabling caused by choosing Empty, so the shared input is usable when it
            // is shown again.
            TextFilter.InnerControl.Enabled = true;
        }

        public override DbExpression GetDbExpression()
        {
            // Checked first because Empty is an AdditionalOperator, and the cast below would fail
            // on it.
            if (SelectedOperator.Equals(AdditionalOperator.Empty))
                return TextFilter.GetEmptyDbExpression();

            return TextFilter.GetDbExpression((SqlOperator)SelectedOperator);
        }

        public override string GetFilterDescription()
        {
            // Empty ignores any typed text, so the description keeps just the caption and a
            // trailing space.
            var value = (SelectedOperator.Equals(AdditionalOperator.Empty)) ? "" : TextFilter.InnerControl.Text;
            return SqlOperatorControl.Text + " " + value;
        }

        public override void SelectDefault()
        {
            TextFilter.SelectDefault();
        }

        #region Not Equal Actions

        public override void Commit()
        {
            TextFilter.Commit();
        }

        public override void Select()
        {
            TextFilter.Select();
        }

        public override void DeSelect()
        {
            TextFilter.DeSelect();
        }

        public override bool IsEqualToSelected
        {
            get { return SelectedOperator.Equals(SqlOperator.OrgRequisitesEquals); }
        }

        #endregion

        /// <summary>
        /// The setter is private, so TextFilter is fixed by the constructor while subclasses can
        /// still read it.
        /// </summary>
        protected TextFilter TextFilter { get; private set; }

        /// <summary>
        /// Virtual so a subclass can change how the input reacts. The input is disabled only while
        /// Empty is selected.
        /// </summary>
        protected virtual void SqlOperatorControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            TextFilter.InnerControl.Enabled = !SelectedOperator.Equals(AdditionalOperator.Empty);
        }
    }
}
