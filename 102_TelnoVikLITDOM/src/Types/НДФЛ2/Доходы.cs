/*
 * Checks each ДохВыч child of an income node so that КодВычет and СумВычет are either both filled
 * or both empty. Each ДохВыч with only one of them filled gets an Error. The method builds its own
 * list and does not run the base checks.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class Доходы : BaseType
    {
        public Доходы(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            var checkResults = new List<CheckResult>();
            foreach(var node in dataTreeNode.GetNodeList("child::ДохВыч"))
            {
                var вычет = node.GetSingleNode("child::КодВычет");
                var суммаВычета = node.GetSingleNode("child::СумВычет");
                var code = HasValue(вычет);
                var sum = HasValue(суммаВычета);
                if(code && !sum)
                    checkResults.Add(new CheckResult("При заполненном коде вычета необходимо заполнить сумму вычета", ErrorLevel.Error));
                if(!code && sum)
                    checkResults.Add(new CheckResult("При заполненной сумме вычета необходимо заполнить код вычета", ErrorLevel.Error));
            }

            return checkResults;
        }

        /// <summary>
        /// A missing node and an empty Value both count as not filled.
        /// </summary>
        private static bool HasValue(DataTreeNode node)
        {
            return node != null && !string.IsNullOrEmpty(node.Value);
        }
    }
}
