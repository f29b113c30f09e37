/*
 * Adds one rule to the default checks: at least one grandchild value under some child's СГДНалПер
 * must be non-zero. The loop returns at the first non-zero value, so the Error is added when all
 * values are zero or when no such node exists.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class Данные_о_налогоплательщике : DefaultType
    {
        public Данные_о_налогоплательщике(Storage.Schema.SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode nextDataTreeNode)
        {
            dataTreeNode = nextDataTreeNode;
            var checkResults = base.Check(nextDataTreeNode);
            CheckEmptyRecord(checkResults);
            return checkResults;
        }

        private void CheckEmptyRecord(List<CheckResult> checkResults)
        {
            foreach(var nalu in dataTreeNode.GetNodeList("./*/СГДНалПер/*"))
            {
                if(nalu.DecimalValue != 0)
                    return;
            }
            checkResults.Add(new CheckResult("Ни один раздел Общие суммы не заполнен", ErrorLevel.Error));
        }

        private DataTreeNode dataTreeNode;
    }
}
