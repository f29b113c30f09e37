/*
 * Keeps the path of data tree nodes that are open while parsing, as a stack whose bottom is the
 * root node. Build pushes new child nodes along a schema plan, and Pop unwinds schema ancestors up
 * to a bound node. FindEndingBound works out which ancestor an ending token closes, and
 * FindIntersection finds where a schema node meets the open path. Warnings and errors are recorded
 * on the data tree that owns the root.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class Branch
    {
        private readonly DataTree dataTree;
        private readonly Category category;
        /// <summary>
        /// The innermost open node is on top, and Stack enumeration runs from top to bottom, so
        /// FindIntersection returns the deepest matching node.
        /// </summary>
        private readonly Stack<DataTreeNode> stack = new Stack<DataTreeNode>();

        public Branch(DataTreeNode rootNode, Category category)
        {
            dataTree = rootNode.DataTree;
            this.category = category;
            stack.Push(rootNode);
        }

        public DataTreeNode FindIntersection(SchemaTreeNode schemaTreeNode)
        {
            return stack.FirstOrDefault(iNode => schemaTreeNode == iNode.CorrespondingSchemaTreeNode);
        }

        public SchemaTreeNode? FindEndingBound(Token token)
        {
            if (stack.Count == 0)
                return null;
            // Walks schema parents starting at the top node's schema node. lastVirtual holds the
            // last non-virtual node passed, or the start node if none has been passed. A node
            // whose io child has an ending equal to the token therefore yields itself or its
            // nearest non-virtual descendant on the path.
            var lastVirtual = stack.Peek().CorrespondingSchemaTreeNode;
            var node = lastVirtual;
            while (node != null)
            {
                if (!node.Virtual)
                    lastVirtual = node;
                var frame = node.GetSingleNode("io");
                if (frame != null && frame.GetAttribute("ending") == token.Value)
                    return lastVirtual;
                node = node.Parent;
            }
            return null;
        }

        public void Build(List<SchemaTreeNode> buildingPlan, TokensTable tokensTable, Token token)
        {
            // The entry at Count - 1 is skipped, so it must already be open on the stack. Creation
            // walks toward index 0, the token's own node, which receives the token value. For
            // example, plan [leaf, mid, open] creates mid, then leaf under it.
            for (var index = buildingPlan.Count - 2; index >= 0; index--)
            {
                var createdNode = stack.Peek().CreateChildNode(buildingPlan[index]);
                stack.Push(createdNode);
                if (index == 0)
                    createdNode.Value = token.Value;
            }
        }

        public void Pop(SchemaTreeNode excludedBoundNode, TokensTable tokensTable, Token token)
        {
            if (stack.Count == 0)
                return;
            var schemaTreeNode = stack.Peek().CorrespondingSchemaTreeNode;
            // Walks schema parents rather than stack entries, and only non-virtual steps pop the
            // stack, so virtual schema nodes consume no data node. The bound node itself stays
            // open.
            while (schemaTreeNode != excludedBoundNode)
            {
                foreach (var schemaNode in schemaTreeNode.GetNodeList("io").Where(n => n.Category != Category.Semantics))
                {
                    var ending = schemaNode.GetAttribute("ending");
                    // Warns only when an expected ending differs from the token that closed the
                    // section and this branch is not semantic.
                    if (ending != "" && ending != token.Value && category != Category.Semantics)
                        AddError("Отсутствует необходимый разделитель '" + ending + "'", token, ErrorLevel.Warning);
                    tokensTable.CloseIfAmbiguityWasOpened(schemaTreeNode);
                }
                if (!schemaTreeNode.Virtual)
                    stack.Pop();
                schemaTreeNode = schemaTreeNode.Parent;
            }
        }

        public void AddError(string description, Token token, ErrorLevel level)
        {
            dataTree.AddError(description, token.BuildErrorSource(), level);
        }
    }
}
