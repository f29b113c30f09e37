using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	public class TreeViewHelper
	{
		/// <summary>
		/// Жирный или не жирный элемент treeView
		/// </summary>
		public static void SetNodeBoldMode(TreeNode treeNode, Font font, bool isBold)
		{
			treeNode.NodeFont = new Font(font.FontFamily, font.Size, isBold ? FontStyle.Bold : FontStyle.Regular);
			RefreshNode(treeNode);
		}

		/// <summary>
		/// Освежить элемент treeView
		/// </summary>
		private static void RefreshNode(TreeNode treeNode)
		{
			// Setting the text to itself makes the tree re-measure the node, so bold text is not
			// clipped by the old width.
			treeNode.Text = treeNode.Text;
		}
	}
}
