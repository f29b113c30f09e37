/*
 * A Step that applies itself again inside each match. Every node matching the step's XPath is
 * searched for further matches, visiting nested matches depth-first. Do also fires the enter and
 * leave handlers around the starting node when that node itself matches, but child steps run only
 * on matches below it.
 */
namespace TelnoVik.LIT.DOM
{
    public class RecursiveStep : Step
    {
        public RecursiveStep(string stepXPath, ActionFunc enterActionFunc = null, ActionFunc leaveActionFunc = null)
            : base(stepXPath, enterActionFunc, leaveActionFunc)
        {
        }

        public override void Do(DataTreeNode startingTreeNode)
        {
            // The step's XPath is appended to self::, so a plain element name tests whether the
            // starting node has that name.
            var optionalCurrentNode = startingTreeNode.GetSingleNode("self::" + stepXPath);
            if (optionalCurrentNode != null)
                FireOnEnter(optionalCurrentNode);
            ParametrizedDo(startingTreeNode);
            if (optionalCurrentNode != null)
                FireOnLeave(optionalCurrentNode);
        }

        protected override void Recursive(DataTreeNode dataTreeNode)
        {
            ParametrizedDo(dataTreeNode);
        }
    }
}
