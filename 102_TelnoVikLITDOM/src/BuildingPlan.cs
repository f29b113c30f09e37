/*
 * Works out which schema nodes must be created to attach a token's schema node to the open branch.
 * Starting from the token's node, it climbs non-virtual schema ancestors until one matches a node
 * on the branch stack. The climb goes further when that match is the token's own node, or when a
 * non-multiple child already exists there. It returns null when the climb runs past the schema
 * root.
 */
using System.Collections.Generic;

using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class BuildingPlan
    {
        /// <summary>
        /// Ordered leaf first, and each added entry is a non-virtual ancestor of the one before it.
        /// </summary>
        private readonly List<SchemaTreeNode> branchToCreate = new List<SchemaTreeNode>();

        public BuildingPlan(SchemaTreeNode schemaTokenNode)
        {
            branchToCreate.Add(schemaTokenNode);
        }

        private SchemaTreeNode Top => branchToCreate[branchToCreate.Count - 1];

        public List<SchemaTreeNode>? GetSchemaBranchToCreate(Branch branch)
        {
            var intersection = branch.FindIntersection(Top);
            while (intersection == null)
            {
                var parentBound = GetNonVirtualAncestorNode(Top);
                if (parentBound == null)
                    return null;
                branchToCreate.Add(parentBound);
                intersection = branch.FindIntersection(Top);
            }

            // The open node is the token's own schema node, so the attach point moves to its
            // parent and a sibling instance is created.
            if (intersection.CorrespondingSchemaTreeNode == branchToCreate[0])
            {
                branchToCreate.Add(GetNonVirtualAncestorNode(Top));
                intersection = intersection.Parent;
            }

            var indirectParent = branchToCreate[branchToCreate.Count - 2];
            // A single-occurrence child already exists under the attach point. The plan therefore
            // climbs until an ancestor marked multiple is found, then adds that ancestor's parent
            // so a new instance starts there. It returns null if no such ancestor exists.
            if (intersection.GetSingleNode(indirectParent.GetAttribute("name")) != null && indirectParent.GetAttribute("multiple") != "true")
            {
                var currentNode = Top;
                
                while (currentNode != null && currentNode.GetAttribute("multiple") != "true")
                {
                    currentNode = GetNonVirtualAncestorNode(currentNode);
                    branchToCreate.Add(currentNode);
                }
                
                if (currentNode == null)
                    return null;
                branchToCreate.Add(GetNonVirtualAncestorNode(currentNode));
            }
            return branchToCreate;
        }

        
        private static SchemaTreeNode? GetNonVirtualAncestorNode(SchemaTreeNode schemaTreeNode)
        {
            var parent = schemaTreeNode.Parent;
            while (parent != null && parent.Virtual)
                parent = parent.Parent;
            return parent;
        }
    }
}
