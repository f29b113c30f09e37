/*
 * Checks the sums node of a taxpayer report after the default checks. It derives the expected debt
 * from six amounts and compares it with ДолгНП and ДолгНА. The sign of the result decides which of
 * the two must carry the amount and which must be zero. Every mismatch is a Warning. The helper
 * reads child values through the node that Check stores in the field.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class СГДНалПер : DefaultType
    {
        public СГДНалПер(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        #region Overrides of BaseType

        private DataTreeNode dataTreeNode;

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            // Must be set before the GetIntValueIfExists calls below, which read this field.
            this.dataTreeNode = dataTreeNode;
            var checkResults = base.Check(dataTreeNode);

            var НИОблСумм = GetIntValueIfExists("НИОблСумм");
            var НУОблСумм = GetIntValueIfExists("НУОблСумм");
            var ВозврИФНСПЛ = GetIntValueIfExists("ВозврИФНСПЛ");
            var ЗачСуммПЛ = GetIntValueIfExists("ЗачСуммПЛ");
            var УдСуммПЛ = GetIntValueIfExists("УдСуммПЛ");
            var ВзыскИФНС = GetIntValueIfExists("ВзыскИФНС");

            // Example: НИОблСумм 1000, НУОблСумм 800, УдСуммПЛ 50 and all the others 0 give 1000 -
            // 800 + 50 = 250.
            var calculated = НИОблСумм - НУОблСумм - ВозврИФНСПЛ - ЗачСуммПЛ + УдСуммПЛ - ВзыскИФНС;
            // A positive result is owed by the taxpayer: with 250, ДолгНП must be 250 and ДолгНА
            // must be 0.
            if(calculated > 0)
            {
                if(calculated != GetIntValueIfExists("ДолгНП"))
                    checkResults.Add(new CheckResult("\"Задолженность по налогу за налогоплательщиком\" = \"Сумма налога исчисленная\" - \"Сумма налога удержанная\" - \"Сумма возврата налогов по перерасчету с доходов прошлых лет\" - \"Сумма, зачтенная при уплате налога по перерасчету сдоходов прошлых лет\" + \"Сумма, удержанная при уплате налога по перерасчету с доходов прошлых лет\" - \"Сумма налога, переданная на взыскание в налоговый орган\"", ErrorLevel.Warning));
                if(GetIntValueIfExists("ДолгНА") != 0)
                    checkResults.Add(new CheckResult("\"Суммы, излишне удержанной налоговым агентом\" не должно быть при наличии \"Задолженности по налогу за налогоплательщиком\"", ErrorLevel.Warning));
            }
            // A negative result is an overpayment held by the agent: for 500 - 700 = -200, ДолгНА
            // must be 200 and ДолгНП must be 0.
            if(calculated < 0)
            {
                if(-calculated != GetIntValueIfExists("ДолгНА"))
                    checkResults.Add(
                        new CheckResult("\"Сумма, излишне удержанная налоговым агентом\" = \"Сумма налога исчисленная\" - \"Сумма налога удержанная\" - \"Сумма возврата налогов по перерасчету с доходов прошлых лет\" - \"Сумма, зачтенная при уплате налога по перерасчету сдоходов прошлых лет\" + \"Сумма, удержанная при уплате налога по перерасчету с доходов прошлых лет\" - \"Сумма налога, переданная на взыскание в налоговый орган\"", ErrorLevel.Warning));
                if(GetIntValueIfExists("ДолгНП") != 0)
                    checkResults.Add(new CheckResult("\"Задолженности по налогу за налогоплательщиком\" не должно быть при наличии \"Суммы, излишне удержанной налоговым агентом\"", ErrorLevel.Warning));
            }
            // When nothing is owed either way, both ДолгНП and ДолгНА must be 0.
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
        /// This one-argument overload always reads children of the stored node. Any
        /// NullReferenceException while reading, such as from a null node, yields 0, so such an
        /// amount counts as zero in the formula.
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
