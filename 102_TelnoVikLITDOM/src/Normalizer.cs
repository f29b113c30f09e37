/*
 * Rewrites each data node reached by the recursive walk into its type's normalized text. The type
 * is the one named on the node's schema entry.
 */
namespace TelnoVik.LIT.DOM
{
	public class Normalizer
	{
		public static void Normalize(DataTreeNode dataTreeNode)
		{
			new RecursiveStep("*", OnEnterDataNode_Normalize).Do(dataTreeNode);
		}

		private static void OnEnterDataNode_Normalize(DataTreeNode dataTreeNode)
		{
			var typeName = dataTreeNode.CorrespondingSchemaTreeNode.GetAttribute("type");
			// Nodes whose schema names no type keep their value unchanged.
			if (typeName == "")
			{
				return;
			}
			var dataTree = dataTreeNode.DataTree;
			var type = dataTree.TypesBase.GetType(typeName);
			var value = dataTreeNode.Value;
			var normalizedValue = type.Normalize(value);
			dataTreeNode.Value = normalizedValue;
		}
	}
}
