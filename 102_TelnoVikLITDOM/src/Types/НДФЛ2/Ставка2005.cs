/*
 * Adds one Error to the Ставка checks: a rate section with any non-zero СГДНалПер amount must have
 * at least one ПерНалБюдж child. It uses rateNode, which base.Check sets, so the base call has to
 * come first.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class Ставка2005 : Ставка
    {
        public Ставка2005(Storage.Schema.SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            var checkResults = base.Check(dataTreeNode);
            CheckПерНалБюдж(checkResults);
            return checkResults;
        }

        private void CheckПерНалБюдж(List<CheckResult> checkResults)
        {
            if(NodeIsSignificantlyNotEmpty(rateNode) && rateNode.GetNodeList("ПерНалБюдж").Count == 0)
                checkResults.Add(new CheckResult("Необходимо создать хотя бы одну запись о перечислении налога в бюджет (ПерНалБюдж)", ErrorLevel.Error));
        }
    }
}
