/*
 * Builds a day-precision date condition from a period picker and an operator combo. PlaceControls
 * fills the combo with three SqlOperator values and two private IntervalOperator values. Each
 * change of selection rebuilds the container around the period control, switching it between
 * one-date and two-date mode. GetDbExpression maps the chosen operator to a
 * DateDbExpressionProvider call. Subclasses replace the provider and the two-date test through the
 * protected virtual members.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class DateTimeAdvancedFilter : AbstractOperatorUIFilter
    {
        public DateTimeAdvancedFilter(OperatorFilterContainer operatorFilterContainer, Field field, string fieldFriendlyName) : base(operatorFilterContainer, fieldFriendlyName)
        {
            this.field = field;
            periodStandartControl = new PeriodStandartControl();
            this.operatorFilterContainer = operatorFilterContainer;
        }

        public override void PlaceControls(int width)
        {
            periodStandartControl.Width = width;
            // The handler is attached here and detached in RemoveControls. Calling PlaceControls
            // twice without RemoveControls in between attaches it twice, so every selection change
            // would rebuild the container twice.
            SqlOperatorControl.SelectedIndexChanged += SqlOperatorControl_SelectedIndexChanged;
            SqlOperatorControl.Clear();
            SqlOperatorControl.Add("Совпадает", SqlOperator.Equals);
            SqlOperatorControl.Add("Позже", SqlOperator.Greater);
            SqlOperatorControl.Add("Раньше", SqlOperator.Less);
            // IntervalOperator values share the combo with SqlOperator values. This works because
            // SelectedOperator is typed as Enum, and `is IntervalOperator` later tells the two
            // kinds apart.
            SqlOperatorControl.Add("В промежутке", IntervalOperator.Belongs);
            SqlOperatorControl.Add("Вне промежутка", IntervalOperator.NotBelongs);
        }

        public override void RemoveControls()
        {
            base.RemoveControls();
            SqlOperatorControl.SelectedIndexChanged -= SqlOperatorControl_SelectedIndexChanged;
        }

        public override DbExpression GetDbExpression()
        {
            var dataDbExpressionProvider = GetDataDbExpressionProvider();
            var enumOperator = SelectedOperator;

            var interval = periodStandartControl.GetInterval();
            // .Date drops the time of day, so a pick at 14:30 is compared as midnight of that day.
            var first = interval.Start.Date;
            var second = interval.End.Date;

            // Equals, Less and Greater use only the start date. The end date matters only for the
            // two interval operators below.
            if (enumOperator.Equals(SqlOperator.Equals))
                return dataDbExpressionProvider.GetEquals(first);

            if (enumOperator.Equals(SqlOperator.Less))
                return dataDbExpressionProvider.GetLess(first);

            if (enumOperator.Equals(SqlOperator.Greater))
                return dataDbExpressionProvider.GetGreater(first);

            if (enumOperator.Equals(IntervalOperator.Belongs))
                return dataDbExpressionProvider.Belongs(first, second);

            if (enumOperator.Equals(IntervalOperator.NotBelongs))
                return dataDbExpressionProvider.NotBelongs(first, second);

            // Reached only if the combo holds an operator other than the five added in
            // PlaceControls.
            throw new ArgumentOutOfRangeException("SelectedItem", enumOperator, "Неизвестный оператор");
        }
        #region Not equal actions

        /// <summary>
        /// Uses the interval as picked, not the .Date values, formatted with dateFormat. The
        /// bracketed "[start, end]" form appears only while two-date mode applies.
        /// </summary>
        public override string GetFilterDescription()
        {
            var interval = periodStandartControl.GetInterval();
            var firstText = interval.Start.ToString(dateFormat);
            var secondText = interval.End.ToString(dateFormat);

            var text = IsSecondDateTimePickerEnabled() ? "[" + firstText + ", " + secondText + "]" : firstText;

            return SqlOperatorControl.Text + " " + text;
        }

        public override bool IsEqualToSelected
        {
            get { return SelectedOperator.Equals(SqlOperator.Equals); }
        }

        public override void SelectDefault()
        {
            periodStandartControl.SelectDefault();
        }

        public override void Select()
        {
            periodStandartControl.Select();
        }

        public override void DeSelect()
        {
        }

        #endregion

        #region For inheritor

        /// <summary>
        /// A new provider bound to the single field is built on every call. PeriodFilter overrides
        /// this to return one two-field provider instead.
        /// </summary>
        protected virtual DateDbExpressionProvider GetDataDbExpressionProvider()
        {
            return new DateDbExpressionProvider(field);
        }

        protected virtual bool IsSecondDateTimePickerEnabled()
        {
            return SelectedOperator is IntervalOperator;
        }

        #endregion

        /// <summary>
        /// The container is cleared before the period control is re-added with an empty caption.
        /// Without the clear, the control would be added again beside its earlier copy.
        /// </summary>
        private void SqlOperatorControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            operatorFilterContainer.RemoveControls();
            periodStandartControl.SetMode(IsSecondDateTimePickerEnabled());
            operatorFilterContainer.AddControl(periodStandartControl, string.Empty);
        }

        private enum IntervalOperator
        {
            Belongs,
            NotBelongs
        }

        private readonly OperatorFilterContainer operatorFilterContainer;
        private readonly Field field;
        protected readonly PeriodStandartControl periodStandartControl;
        private const string dateFormat = "dd.MM.yyyy";
    }
}
