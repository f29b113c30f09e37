using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Common
{
    /// <summary>
    /// A node of the compiled tree of document paths. The compiled subtypes override the hooks
    /// the walker calls while it reads an element mapped to the node: they keep no state of their
    /// own and write everything into the context.
    /// </summary>
    public abstract class StatelessTreeNode<TContext> where TContext : ContextBase
    {
        private readonly StatelessTreeNode<TContext> parent;

        protected StatelessTreeNode(StatelessTreeNode<TContext> parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// The node of the child element with the given local name, or null when no rule reads it.
        /// </summary>
        protected virtual StatelessTreeNode<TContext> GetChild(TContext context, string name) => null;

        /// <summary>
        /// Called when a repeated element starts.
        /// </summary>
        protected virtual void IncStartCount(TContext context)
        {
        }

        /// <summary>
        /// Called when the element starts, to record that it exists.
        /// </summary>
        protected virtual void FillExists(TContext context)
        {
        }

        public virtual void SetAttributes(TContext context, List<IAttribute> attributes)
        {
        }

        public virtual void SetInnerText(TContext context, string value)
        {
        }

        /// <summary>
        /// Whether every child node of this node has been read.
        /// </summary>
        protected virtual bool CheckAllChildrenVisited(TContext context) => true;

        /// <summary>
        /// Called when the element ends: runs the document-level rules once all they read is read.
        /// </summary>
        protected virtual void CalculateProperties(TContext context)
        {
        }

        /// <summary>
        /// Called when a repeated element ends: folds its values into the aggregates and clears
        /// them for the next one.
        /// </summary>
        protected virtual void CalculateMultipleElements(TContext context)
        {
        }

        public virtual void ForceCalculateProperties(TContext context)
        {
        }

        /// <summary>
        /// True when this node and each of its ancestors have all their children read.
        /// </summary>
        protected bool CheckChildrenOfAncestorsVisited(TContext context)
        {
            for (var node = this; node != null; node = node.parent)
            {
                if (!node.CheckAllChildrenVisited(context))
                    return false;
            }

            return true;
        }

        internal StatelessTreeNode<TContext> Child(TContext context, string name) => GetChild(context, name);

        internal void Start(TContext context, List<IAttribute> attributes)
        {
            IncStartCount(context);
            FillExists(context);
            SetAttributes(context, attributes);
        }

        internal void End(TContext context)
        {
            CalculateMultipleElements(context);
            CalculateProperties(context);
        }
    }
}
