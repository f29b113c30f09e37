/*
 * Base for filters that compare one field with a whole number typed into a NumericUpDown.
 * PlaceControls sets the range to 0 through Int32.MaxValue, offers six comparison operators and
 * adds the spinner with its caption aligned right. GetDbExpression compares the field with the
 * value cast to int. Subclasses may scale that value through the protected Value and Field
 * members.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal abstract class NumericAdvancedFilter : AbstractOperatorUIFilter
    {
        protected NumericAdvancedFilter(OperatorFilterContainer operatorFilterContainer, Field field, string fieldFriendlyName, string controlCaption) : base(operatorFilterContainer, fieldFriendlyName)
        {
            this.operatorFilterContainer = operatorFilterContainer;
            this.field = field;
            this.controlCaption = controlCaption;
            numericUpDown = new NumericUpDown();
        }

        public override void PlaceControls(int width)
        {
            numericUpDown.Width = width;
            // Keeping the maximum at Int32.MaxValue lets the later (int) casts fit. The range is
            // set only here, so before PlaceControls the NumericUpDown keeps its own default
            // limits.
            numericUpDown.Minimum = decimal.Zero;
            numericUpDown.Maximum = new decimal(Int32.MaxValue);
            SqlOperatorControl.Clear();
            // These overloads take no caption, unlike the other filters in this folder.
            SqlOperatorControl.Add(SqlOperator.Equals);
            SqlOperatorControl.Add(SqlOperator.NotEquals);
            SqlOperatorControl.Add(SqlOperator.Greater);
            SqlOperatorControl.Add(SqlOperator.GreaterEquals);
            SqlOperatorControl.Add(SqlOperator.Less);
            SqlOperatorControl.Add(SqlOperator.LessEquals);
            operatorFilterContainer.AddControl(numericUpDown, controlCaption, LeftRightAlignment.Right);
        }

        public override void Select()
        {
        }

        public override void DeSelect()
        {
        }

        #region IFilter: remove controls

        public override void RemoveControls()
        {
            operatorFilterContainer.RemoveControls();
        }

        #endregion

        public override DbExpression GetDbExpression()
        {
            // All six operators added above are SqlOperator values, so this cast holds.
            return DbExpression.FieldExpression(field, (SqlOperator)SelectedOperator, (int)numericUpDown.Value);
        }

        public override void SelectDefault()
        {
            // Resets the value to zero, the lower bound set in PlaceControls.
            numericUpDown.Value = decimal.Zero;
        }

        public override bool IsEqualToSelected
        {
            get { return SelectedOperator.Equals(SqlOperator.Equals); }
        }

        /// <summary>
        /// Casting decimal to int drops any fraction.
        /// </summary>
        protected int Value
        {
            get { return (int)numericUpDown.Value; }
        }

        protected Field Field
        {
            get { return field; }
        }

        private readonly Field field;
        private readonly string controlCaption;
        private readonly NumericUpDown numericUpDown;
        private readonly OperatorFilterContainer operatorFilterContainer;
    }
}
