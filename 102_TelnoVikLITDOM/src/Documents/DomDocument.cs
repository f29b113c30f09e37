/*
 * Base for documents backed by a DataTree, whose getters read the node at a path under the root as
 * a string or an int.
 */
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM.Documents
{
    /// <exclude />
    public abstract class DomDocument
    {
        /// <summary>
        /// Must be assigned by the subclass before any getter runs, since every getter dereferences
        /// it.
        /// </summary>
        protected DataTree dataTree;

        protected string GetStringValue(string path) => dataTree.RootNode.GetSingleNode(path).Value;

        /// <exclude />
        protected internal string FindStringValue(string path) => dataTree.RootNode.GetSingleNode(path).Return(treeNode => treeNode.Value);

        protected internal int GetIntValue(string path) => dataTree.RootNode.GetSingleNode(path).IntValue;
    }
}
