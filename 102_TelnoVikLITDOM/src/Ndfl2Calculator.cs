/*
 * Recalculates each Ставка9, Ставка13, Ставка15, Ставка30 or Ставка35 node at or below rootNode
 * with its own Ndfl2MainNodeCalculator. It returns the XPaths of all changed nodes as one array.
 */
using System.Linq;

namespace TelnoVik.LIT.DOM
{
	public static class Ndfl2Calculator
	{
		private const string XPath = "descendant-or-self::Ставка9 " +
									"| descendant-or-self::Ставка13 " +
									"| descendant-or-self::Ставка15 " +
									"| descendant-or-self::Ставка30 " +
									"| descendant-or-self::Ставка35";

		public static string[] RecalculateDescendants(DataTreeNode rootNode)
		{
			return rootNode.GetNodeList(XPath).SelectMany(treeNode => new Ndfl2MainNodeCalculator(treeNode).RecalculateDescendants()).ToArray();
		}
	}
}
