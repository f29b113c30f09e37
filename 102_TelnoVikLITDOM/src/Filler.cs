/*
 * Computes node values from schema formulas. Fill pushes a change outward: it recalculates each
 * node found through the schema's EffectsTo paths, then recurses from every node whose calculation
 * returned true. FillSubtree recomputes every typed node in a subtree, calculating dependencies
 * first and sharing one visited set across them.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.DOM
{
	public static class Filler
	{
		public static void Fill(DataTreeNode dataTreeNode)
		{
			foreach (string effectsToXPath in dataTreeNode.CorrespondingSchemaTreeNode.Dependencies.EffectsTo)
			{
				foreach (DataTreeNode effectsToNode in dataTreeNode.GetNodeList(effectsToXPath).Where(CalculateNodeValue))
				{
					Fill(effectsToNode);
				}
			}
		}

		public static void FillSubtree(DataTreeNode dataTreeNode)
		{
			var calculatedNodes = new HashSet<DataTreeNode>();
		    var nodesForCalculate = dataTreeNode.GetNodeList("descendant-or-self::*").Where(treeNode => treeNode.CorrespondingSchemaTreeNode.GetAttribute("type") != "");
		    foreach (DataTreeNode treeNode in nodesForCalculate)
			{
				RecursiveFillSubtree(treeNode, calculatedNodes);
			}
		}

		private static bool RecursiveFillSubtree(DataTreeNode dataTreeNode, HashSet<DataTreeNode> calculatedNodes)
		{
			// A node already in the set counts as done, which also stops cycles among
			// dependencies.
			if (calculatedNodes.Contains(dataTreeNode))
			{
				return true;
			}
			calculatedNodes.Add(dataTreeNode);

			var schemaTreeNodeTyppeName = dataTreeNode.CorrespondingSchemaTreeNode.GetAttribute("type");
			// Typed nodes without a formula get their type's default value.
			if (dataTreeNode.CorrespondingSchemaTreeNode.GetSingleNode("formula") == null)
			{
				dataTreeNode.Value = dataTreeNode.DataTree.TypesBase.GetType(schemaTreeNodeTyppeName).DefaultValue;
				return true;
			}
			foreach (DataTreeNode dependOnNode in dataTreeNode.CorrespondingSchemaTreeNode.Dependencies.DependsOn.SelectMany(dataTreeNode.GetNodeList))
			{
				// One failed dependency aborts this node without calculating it.
				if (!RecursiveFillSubtree(dependOnNode, calculatedNodes))
				{
					return false;
				}
			}
			return CalculateNodeValue(dataTreeNode);
		}

		private static bool CalculateNodeValue(DataTreeNode dataTreeNode)
		{
            var nodeFormula = new NodeFormula(dataTreeNode.CorrespondingSchemaTreeNode, dataTreeNode.DataTree.TypesBase);
            return nodeFormula.SetValue(dataTreeNode);
		}
	}
}
