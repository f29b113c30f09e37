/*
 * Reshapes a data subtree for one target category in two walks over it. The first walk adds a
 * child for every schema child of the target or Common category that has no data node yet, and
 * fills that child from the schema formula when there is one. The second walk prunes three kinds
 * of node: ones the first walk added that stayed empty and have a presence state other than None,
 * ones of a foreign category, and ones whose presence is Redundant. Both fields are set on each
 * call and read by both walks.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.DOM
{
	public class CategoryTransformer
	{
		private TypesBase typesBase;
		private Category resultCategory;

		public void TransformCategory(DataTreeNode dataTreeNode, Category nextResultCategory)
		{
			resultCategory = nextResultCategory;
			typesBase = dataTreeNode.DataTree.TypesBase;
			new RecursiveStep("*", CreateNodes, null).Do(dataTreeNode);
			new RecursiveStep("*", null, FilterNodes).Do(dataTreeNode);
		}

		/// <summary>
		/// Lets the pruning walk tell nodes added by CreateNodes apart from nodes that were already
		/// in the tree.
		/// </summary>
		private readonly HashSet<DataTreeNode> createdNodes = new HashSet<DataTreeNode>();
		private void CreateNodes(DataTreeNode treeNode)
		{
			CreateNodes(GetSchemaNodesToCreate(treeNode), treeNode);
		}

		private void CreateNodes(IEnumerable<Storage.Schema.SchemaTreeNode> schemaNodesToCreate, DataTreeNode treeNode)
		{
			foreach (var schemaTreeNode in schemaNodesToCreate)
			{
				if (treeNode.GetPresenceState(schemaTreeNode) == PresenceState.None)
				{
					var newTreeNode = treeNode.CreateChildNode(schemaTreeNode);
					createdNodes.Add(newTreeNode);
					if (schemaTreeNode.GetSingleNode("formula") != null)
					{
						new NodeFormula(schemaTreeNode, typesBase).SetValue(newTreeNode);
					}
				}
			}
		}

		private IEnumerable<Storage.Schema.SchemaTreeNode> GetSchemaNodesToCreate(DataTreeNode treeNode)
		{
			// This is a copy of the candidate list. Each existing data child removes its schema
			// node once, so only schema children with no data node remain.
			var allChildSchemaTreeNodes = treeNode.CorrespondingSchemaTreeNode.GetNonVirtualChildNodeList()
				.Where(n => {
								var category = n.Category;
								return category == resultCategory || category == Category.Common;
							}).ToList();
			foreach (var dataTreeNode in treeNode.GetNodeList("*"))
			{
				allChildSchemaTreeNodes.Remove(dataTreeNode.CorrespondingSchemaTreeNode);
			}
			return allChildSchemaTreeNodes;
		}

		private void FilterNodes(DataTreeNode treeNode)
		{
			if (treeNode.Parent == null)
			{
				return;
			}
			var schemaNode = treeNode.CorrespondingSchemaTreeNode;
			var presenceState = treeNode.Parent.GetPresenceState(schemaNode);
			if (string.IsNullOrEmpty(treeNode.Value) && treeNode.GetNodeList("*").Count == 0 && createdNodes.Contains(treeNode) && presenceState != PresenceState.None)
			{
				treeNode.Remove();
				return;
			}
			var category = schemaNode.Category;
			// Nodes of category None or Common stay; any other category must equal the target one.
			if (category != Category.None && category != Category.Common && category != resultCategory)
			{
				treeNode.Remove();
				return;
			}
			if (presenceState == PresenceState.Redundant)
			{
				treeNode.Remove();
			}
		}
	}
}
