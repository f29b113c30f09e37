/*
 * Describes a walk over a data tree as a tree of steps, each with an XPath and enter and leave
 * handlers. For each node the XPath selects from the current node, the walk fires OnEnter, calls
 * the Recursive hook, runs every child step from that node, then fires OnLeave. A child step's
 * visits therefore nest inside its parent's enter and leave.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.DOM
{
    public class Step
    {
        public event ActionFunc OnEnter;
        public event ActionFunc OnLeave;

        protected string stepXPath;
        protected List<Step> childSteps = new List<Step>();

        public Step(string stepXPath, ActionFunc enterActionFunc = null, ActionFunc leaveActionFunc = null)
        {
            this.stepXPath = stepXPath;
            if (enterActionFunc != null)
                OnEnter += enterActionFunc;
            if (leaveActionFunc != null)
                OnLeave += leaveActionFunc;
        }

        public Step ParentStep { get; private set; }

        public Step AddChildStep(Step step)
        {
            step.ParentStep = this;
            childSteps.Add(step);
            // Returns this parent step rather than the added one, so several children can be
            // chained onto the same step.
            return this;
        }

        public virtual void Do(DataTreeNode startingTreeNode)
        {
            ParametrizedDo(startingTreeNode); 
        }

        public delegate void ActionFunc(DataTreeNode treeNode);

        protected void ParametrizedDo(DataTreeNode dataTreeNode)
        {
            // The XPath is evaluated relative to the given node through GetNodeList.
            foreach (var targetTreeNode in dataTreeNode.GetNodeList(stepXPath))
            {
                FireOnEnter(targetTreeNode);
                Recursive(targetTreeNode);
                foreach (var childStep in childSteps)
                    childStep.ParametrizedDo(targetTreeNode);
                FireOnLeave(targetTreeNode);
            }
        }

        protected void FireOnLeave(DataTreeNode treeNode)
        {
            if (OnLeave != null)
                OnLeave(treeNode);
        }

        protected void FireOnEnter(DataTreeNode treeNode)
        {
            if (OnEnter != null)
                OnEnter(treeNode);
        }

        protected virtual void Recursive(DataTreeNode dataTreeNode)
        {
        }
    }
}
