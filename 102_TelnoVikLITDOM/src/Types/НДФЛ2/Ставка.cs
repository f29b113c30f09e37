/*
 * Checks a rate section of the report against totals from an Ndfl2MainNodeCalculator built for the
 * same node. СГДСумм, ОблСумм and НИОблСумм under СГДНалПер must each equal the calculator's
 * value. No Доходы/ДохВыч/СумДоход may be 0, and the ПерНалБюдж/СумПерНал total may not exceed
 * НУОблСумм. Subclasses add rules through the protected rateNode and NodeIsSignificantlyNotEmpty.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class Ставка : DefaultType
    {
        public Ставка(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        private decimal СГДСумм
        {
            get
            {
                return GetDecimalValueIfExists(rateNode, "СГДНалПер/СГДСумм");
            }
        }

        private int НИОблСумм
        {
            get
            {
                return GetIntValueIfExists(rateNode, "СГДНалПер/НИОблСумм");
            }
        }

        private decimal ОблСумм
        {
            get
            {
                return GetDecimalValueIfExists(rateNode, "СГДНалПер/ОблСумм");
            }
        }

        #region Overrides of BaseType

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            // rateNode and calculator must be set before base.Check and the checks below, since the
            // properties and subclasses read them.
            rateNode = dataTreeNode;
            // The calculator is rebuilt on every call, so its totals always come from the node
            // being checked.
            calculator = new Ndfl2MainNodeCalculator(dataTreeNode);
            var checkResults = base.Check(dataTreeNode);
            CheckСумДоход(checkResults);
            CheckОблСумм(checkResults);
            CheckНИОблСумм(checkResults);
            CheckНУОблСумм(checkResults);
            return checkResults;
        }

        private void CheckСумДоход(List<CheckResult> checkResults)
        {
            // Compared with exact decimal equality, so any difference, even 0.01, gives an Error.
            if(СГДСумм != calculator.СГДСумм)
                checkResults.Add(new CheckResult("Нарушено контрольное соотношение: \"Общая сумма дохода\" должна быть равна сумме доходов из раздела 3", ErrorLevel.Error));
            // Any gives a single Warning however many СумДоход are zero.
            if(rateNode.GetNodeList("Доходы/ДохВыч/СумДоход").Any(сумДоход => сумДоход.DecimalValue == 0))
                checkResults.Add(new CheckResult("СумДоход не должно иметь значения 0", ErrorLevel.Warning));
        }

        private void CheckОблСумм(List<CheckResult> checkResults)
        {
            if(ОблСумм != calculator.ОблСумм)
                checkResults.Add(new CheckResult("Нарушено контрольное соотношение: \"Облагаемая сумма дохода\" должна быть равна \"Общая сумма дохода\" - \"Сумма предоставленных стандартных налоговых вычетов\" - \"Сумма предоставленных имущественных налоговых вычетов\" - общая сумма вычетов из раздела 3 (либо 0, если указанная сумма меньше нуля)", ErrorLevel.Warning));
        }

        private void CheckНИОблСумм(List<CheckResult> checkResults)
        {
            // НИОблСумм is read as an int, while СГДСумм and ОблСумм are decimals.
            if(НИОблСумм != calculator.НИОблСумм)
                checkResults.Add(new CheckResult("Нарушено контрольное соотношение: \"Сумма налога исчисленная\" должна быть равна \"Облагаемая сумма дохода\" * \"Ставка\" / 100", ErrorLevel.Warning));
        }

        private void CheckНУОблСумм(List<CheckResult> checkResults)
        {
            // Equal sums pass, and with no ПерНалБюдж the total is 0. Example: СумПерНал values of
            // 600 and 500 make 1100, which is above an НУОблСумм of 1000 and gives a Warning.
            if(rateNode.GetNodeList("ПерНалБюдж/СумПерНал").Sum(сумПерНал => сумПерНал.DecimalValue) > GetDecimalValueIfExists(rateNode, "СГДНалПер/НУОблСумм"))
                checkResults.Add(new CheckResult("Сумма перечисленного налога не должна быть больше суммы удержанного налога", ErrorLevel.Warning));
        }

        #endregion

        /// <summary>
        /// True when at least one child of СГДНалПер under the given node is non-zero. An absent
        /// СГДНалПер gives false.
        /// </summary>
        protected static bool NodeIsSignificantlyNotEmpty(DataTreeNode taxNode)
        {
            return taxNode.GetNodeList("СГДНалПер/*").Any(sumNode => sumNode.DecimalValue != 0);
        }

        protected DataTreeNode rateNode;
        private Ndfl2MainNodeCalculator calculator;
    }
}
