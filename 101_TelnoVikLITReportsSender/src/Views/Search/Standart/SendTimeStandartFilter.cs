/*
 * Limits document circulations by send time using a standard period control that includes an "any"
 * choice. SelectDefault switches the control back to "any". Select, DeSelect and Commit do
 * nothing.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class SendTimeStandartFilter : IUIFilter
    {
        private readonly PeriodStandartControlWithAny periodControl;

        public SendTimeStandartFilter(PeriodStandartControlWithAny periodControl)
        {
            this.periodControl = periodControl;
        }

        #region IUIFilter Members

        public DbExpression GetDbExpression()
        {
            if (periodControl.IsAnySelected)
            {
                return DbExpression.True;
            }
            var interval = periodControl.Interval;
            // Half-open range in UTC: send time is at least the start day's midnight and less than
            // midnight after the end day. The whole end day is therefore included. For example, a
            // range from day 1 to day 3 gives day 1 at 00:00 up to, but not including, day 4 at
            // 00:00.
            return DbExpression.LogicExpression(LogicOperator.And, 
                DbExpression.FieldExpression(TelnoVik.LIT.KELite.Core.Data.DC.SendTimeField, SqlOperator.GreaterOrEqual, interval.Start.Date.ToUniversalTime()),
                DbExpression.FieldExpression(TelnoVik.LIT.KELite.Core.Data.DC.SendTimeField, SqlOperator.Less, interval.End.Date.AddDays(1).ToUniversalTime())
                );
        }

        public void Select()
        {
        }

        public void DeSelect()
        {
        }

        public void SelectDefault()
        {
            periodControl.SelectAny();
        }

        public void Commit()
        {
        }
        #endregion
    }
}
