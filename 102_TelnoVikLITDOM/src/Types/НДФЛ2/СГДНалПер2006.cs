/*
 * Applies the same debt reconciliation as СГДНалПер to the sums node of the 2006 layout. Here the
 * refund amount is read from ВозврСуммПЛ into a local still named ВозврИФНСПЛ. The six amounts
 * give a balance whose sign decides whether ДолгНП or ДолгНА has to equal it; the other one has to
 * be zero. Each broken rule adds a Warning after the default checks.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class СГДНалПер2006 : DefaultType
    {
        public СГДНалПер2006(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        #region Overrides of BaseType

        private DataTreeNode dataTreeNode;

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            // Stored first because GetIntValueIfExists has no node parameter and reads this field.
            this.dataTreeNode = dataTreeNode;
            var checkResults = base.Check(dataTreeNode);

            var НИОблСумм = GetIntValueIfExists("НИОблСумм");
            var НУОблСумм = GetIntValueIfExists("НУОблСумм");
            var ВозврИФНСПЛ = GetIntValueIfExists("ВозврСуммПЛ");
            var ЗачСуммПЛ = GetIntValueIfExists("ЗачСуммПЛ");
            var УдСуммПЛ = GetIntValueIfExists("УдСуммПЛ");
            var ВзыскИФНС = GetIntValueIfExists("ВзыскИФНС");

            // Worked case: 900 - 600 - 100 - 0 + 0 - 50 = 150, so ДолгНП is expected to hold 150.
            var calculated = НИОблСумм - НУОблСумм - ВозврИФНСПЛ - ЗачСуммПЛ + УдСуммПЛ - ВзыскИФНС;
            // Both warnings can fire together; for example, ДолгНП 100 and ДолгНА 20 against a
            // balance of 150.
            if(calculated > 0)
            {
                if(calculated != GetIntValueIfExists("ДолгНП"))
                    checkResults.Add(new CheckResult("\"Задолженность по налогу за налогоплательщиком\" = \"Сумма налога исчисленная\" - \"Сумма налога удержанная\" - \"Сумма возврата налогов по перерасчету с доходов прошлых лет\" - \"Сумма, зачтенная при уплате налога по перерасчету сдоходов прошлых лет\" + \"Сумма, удержанная при уплате налога по перерасчету с доходов прошлых лет\" - \"Сумма налога, переданная на взыскание в налоговый орган\"", ErrorLevel.Warning));
                if(GetIntValueIfExists("ДолгНА") != 0)
                    checkResults.Add(new CheckResult("\"Суммы, излишне удержанной налоговым агентом\" не должно быть при наличии \"Задолженности по налогу за налогоплательщиком\"", ErrorLevel.Warning));
            }
            // Negating the balance gives the expected overpayment: a balance of -80 means ДолгНА
            // must read 80.
            if(calculated < 0)
            {
                if(-calculated != GetIntValueIfExists("ДолгНА"))
                    checkResults.Add(
                        new CheckResult("\"Сумма, излишне удержанная налоговым агентом\" = \"Сумма налога исчисленная\" - \"Сумма налога удержанная\" - \"Сумма возврата налогов по перерасчету с доходов прошлых лет\" - \"Сумма, зачтенная при уплате налога по перерасчету сдоходов прошлых лет\" + \"Сумма, удержанная при уплате налога по перерасчету с доходов прошлых лет\" - \"Сумма налога, переданная на взыскание в налоговый орган\"", ErrorLevel.Warning));
                if(GetIntValueIfExists("ДолгНП") != 0)
                    checkResults.Add(new CheckResult("\"Задолженности по налогу за налогоплательщиком\" не должно быть при наличии \"Суммы, излишне удержанной налоговым агентом\"", ErrorLevel.Warning));
            }
            // A zero balance leaves no room for either debt field to be non-zero.
            if(calculated == 0)
            {
                if(GetIntValueIfExists("ДолгНП") != 0)
                    checkResults.Add(new CheckResult("\"Задолженность по налогу за налогоплательщиком\" должна быть равна \"0\" при отсутствии \"Задолженность по налогу\"", ErrorLevel.Warning));
                if(GetIntValueIfExists("ДолгНА") != 0)
                    checkResults.Add(new CheckResult("\"Сумма, излишне удержанная налоговым агентом\" должна быть равна \"0\" при отсутствии \"Задолженность по налогу\"", ErrorLevel.Warning));
            }

            return checkResults;
        }

        /// <summary>
        /// Reads an int child of the stored node. When the lookup gives null, the
        /// NullReferenceException that follows is caught and 0 is returned.
        /// </summary>
        private int GetIntValueIfExists(string shortXPath)
        {
            try
            {
                return dataTreeNode.GetSingleNode("child::" + shortXPath).IntValue;
            }
            catch(global::System.NullReferenceException)
            {
                return 0;
            }
        }

        #endregion
    }
}
