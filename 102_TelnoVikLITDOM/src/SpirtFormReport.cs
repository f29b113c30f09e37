/*
 * A section is empty when every child after its first has no value or a DecimalValue of 0. A
 * report is empty when every grandchild section is.
 */
using System.Linq;

namespace TelnoVik.LIT.DOM
{
	internal static class SpirtFormReport
	{
		public static bool EmptyReport(DataTreeNode показатели)
		{
			return показатели.SelectNodeList("*/*").All(EmptySection);
		}

		public static bool EmptySection(DataTreeNode раздел)
		{
			return раздел.SelectNodeList("child::*[position() != 1]").All(EmptyNode);
		}

		private static bool EmptyNode(DataTreeNode показатель)
		{
			return показатель.Value == string.Empty || показатель.DecimalValue == 0;
		}
	}
}
