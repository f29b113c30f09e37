/*
 * Builds a tree with one node per stage, adding each stage's ordered documents under it and
 * stopping after the first stage flagged as the end.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public class DocumentsStagesTreeBuilder : DocumentsTreeBuilder
    {
        public DocumentsStagesTreeBuilder(IDocumentImageMap documentImageMap, IImageCollectionExtended imageCollectionExtended)
            : base(documentImageMap, imageCollectionExtended)
        {
        }

        public TreeNode[] CreateStagesNodes(IDC dc, params StageInfo[] stages)
        {
            foreach (var stageInfo in stages)
            {
                AddNodes(CreateStageNode(stageInfo), dc, stageInfo.DocumentOrderedList, true);

                // The end stage still gets its node, but no later stage does.
                if (stageInfo.IsEnd)
                    break;
            }

            // Runs after the stage loop, even when no stages are passed.
            AddNodeForUnknownUnreceivedDocuments(dc);
            return GetNodes();
        }

        private TreeNode CreateStageNode(StageInfo stageInfo)
        {
            var node = AddNode(stageInfo.Text, stageInfo.ImageAccessor.Small);
            // Keeps the StageInfo on the node so the node can be matched back to its stage.
            node.Tag = stageInfo;
            node.ForeColor = stageInfo.ForeColor;
            node.Expand();
            return node;
        }
    }
}
