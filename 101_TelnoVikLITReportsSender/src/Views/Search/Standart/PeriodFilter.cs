/*
 * Restricts records to a period chosen in a PeriodControl. When the control reports "any", no
 * condition is produced. Otherwise, startField is compared with the start date and finishField
 * with the end date, both through the Inset operator, and the two are joined with AND. Only
 * SelectDefault does anything among the UI hooks: it clears the control.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class PeriodFilter : IUIFilter
    {
        private readonly Field startField;
        private readonly Field finishField;
        private readonly PeriodControl periodControl;

        public PeriodFilter(PeriodControl periodControl, Field startField, Field finishField)
        {
            this.periodControl = periodControl;
            this.startField = startField;
            this.finishField = finishField;
        }

        #region Implementation of IUIFilter

        public DbExpression GetDbExpression()
        {
            if (periodControl.IsAnySelected)
            {
                return DbExpression.True;
            }
            TimeInterval interval = periodControl.GetInterval();
            DateTime start = interval.Start;
            DateTime finish = interval.End;
            
            // .Date drops the time of day from both bounds before they reach the expression.
            DbExpression startExpression = DbExpression.FieldExpression(startField, SqlOperator.Inset, start.Date);
            DbExpression finishExpression = DbExpression.FieldExpression(finishField, SqlOperator.Inset, finish.Date);

            return DbExpression.LogicExpression(LogicOperator.And, startExpression, finishExpression);
        }

        public void Select()
        {
        }

        public void DeSelect()
        {
        }

        public void SelectDefault()
        {
            periodControl.Clean();
        }

        public void Commit()
        {
        }

        #endregion
    }
}
