/*
 * Puts an EnumFilter's combo box under a two-choice operator list (equal or not equal) and
 * forwards query building and selection state to that filter. PlaceControls adds the combo and
 * subscribes to operator changes. RemoveControls clears the container, unsubscribes, and leaves
 * the combo enabled.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class EnumAdvancedFilter<TValue> : AbstractOperatorUIFilter
    {
        public EnumAdvancedFilter(OperatorFilterContainer operatorFilterContainer, string fieldFriendlyName, EnumFilter<TValue> enumFilter) : base(operatorFilterContainer, fieldFriendlyName)
        {
            this.enumFilter = enumFilter;
            this.operatorFilterContainer = operatorFilterContainer;
        }

        public override void PlaceControls(int width)
        {
            enumFilter.ComboBox.Width = width;
            SqlOperatorControl.Clear();
            SqlOperatorControl.Add("Равно", SqlOperator.Equals);
            SqlOperatorControl.Add("Не равно", SqlOperator.NotEquals);
            // The combo is added to the container only here, so this filter shows no value input
            // until PlaceControls runs.
            operatorFilterContainer.AddControl(enumFilter.ComboBox);
            SqlOperatorControl.SelectedIndexChanged += SqlOperatorControl_SelectedIndexChanged;
        }

        public override void RemoveControls()
        {
            operatorFilterContainer.RemoveControls();
            SqlOperatorControl.SelectedIndexChanged -= SqlOperatorControl_SelectedIndexChanged;
            // Re-enabling here leaves the shared combo usable if another filter or layout reuses
            // it after removal.
            enumFilter.ComboBox.Enabled = true;
        }

        public override DbExpression GetDbExpression()
        {
            // The cast holds because PlaceControls adds only SqlOperator values. An operator of
            // another enum type would make this unboxing throw InvalidCastException.
            return enumFilter.GetDbExpression((SqlOperator)SelectedOperator);
        }

        #region Not equal actions

        public override string GetFilterDescription()
        {
            // The description is the operator caption followed by the combo's displayed text.
            var value = enumFilter.ComboBox.Text;
            return SqlOperatorControl.Text + " " + value;
        }

        public override void SelectDefault()
        {
            enumFilter.SelectDefault();
        }

        public override void Commit()
        {
            enumFilter.Commit();
        }

        public override void Select()
        {
            enumFilter.Select();
        }

        public override void DeSelect()
        {
            enumFilter.DeSelect();
        }

        #endregion

        /// <summary>
        /// Returns the selection as a plain Enum for callers outside the base class.
        /// </summary>
        public Enum GetOperator()
        {
            return SelectedOperator;
        }

        public override bool IsEqualToSelected
        {
            get { return SelectedOperator.Equals(SqlOperator.Equals); }
        }

        private void SqlOperatorControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any operator change makes sure the combo accepts input.
            enumFilter.ComboBox.Enabled = true;
        }

        private readonly EnumFilter<TValue> enumFilter;
        private readonly OperatorFilterContainer operatorFilterContainer;
    }
}
