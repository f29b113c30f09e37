/*
 * Builds a list of root TreeNode objects, with nested children, that a tree view can show for the
 * documents of a document circulation. Callers add nodes through the AddNodes overloads and
 * AddNodeForUnknownUnreceivedDocuments. They may then fold nodes of one type under a group node
 * with GroupDocumentsToNode, and finally read the result with GetNodes. All of these work on the
 * private nodes list, so one instance builds one tree. Document nodes carry their document in Tag
 * and take their icon index from the image map and image collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Models.Types;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.BadDCs.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public class DocumentsTreeBuilder
    {
        /// <summary>
        /// Static, so every builder shares one map from a DC type and group rules to the
        /// transactions whose failures are shown.
        /// </summary>
        private static readonly ICriticalTransactionsMap criticalTransactionsMap = new CriticalTransactionsMap();

        private readonly IDocumentImageMap documentImageMap;
        private readonly IImageCollectionExtended imageCollection;
        /// <summary>
        /// Holds root-level nodes only; children live in their parent's Nodes collection.
        /// </summary>
        private readonly List<TreeNode> nodes = new List<TreeNode>();

        public DocumentsTreeBuilder(IDocumentImageMap documentImageMap, IImageCollectionExtended imageCollection)
        {
            this.documentImageMap = documentImageMap;
            this.imageCollection = imageCollection;
        }

        public void AddNodes<TDocument>(
            [CanBeNull] TreeNode parentNode,
            [NotNull] IEnumerable<TDocument> documents)
            where TDocument : IDocument
        {
            // The ordered sequence is lazy and is enumerated again for each description, so the
            // whole set is the comparison base for the time suffix.
            var documentsOrdered = documents.Cast<IDocument>().OrderBy(doc => doc.CreateTime);
            documentsOrdered.ForEach(document =>
            {
                AddNode(parentNode, document, doc => GetDocumentDescription(doc, documentsOrdered));
            });
        }

        public void AddNodes(
            [CanBeNull] TreeNode parentNode,
            IDC dc,
            DocumentOrderedList documentOrderedList,
            bool showTimeForRepeatedDocuments = true)
        {
            foreach (var match in documentOrderedList)
            {
                var groupedTreeNodes = new List<TreeNode>();
                // Unreceived documents whose failed transaction is critical for this DC type and
                // group are passed in as extras, so they appear beside the received ones.
                var unreceiveDocuments = FindUnreceivedDocuments(dc, match);
                // FindDocuments places each parent before its children, which lets the lookup
                // below find a child's parent node among the nodes already added for this group.
                foreach (var document in match.FindDocuments(dc.GetDocuments(), unreceiveDocuments, DocumentDisplayRegion.ForUser))
                {
                    TreeNode addedNode;
                    if (document.ParentDocument != null)
                    {
                        // The parent is searched only within this group; if it was not shown here,
                        // the child goes under parentNode instead.
                        var groupedParentNode = FindDocumentNode(groupedTreeNodes, document.ParentDocument.Id);
                        if (groupedParentNode != null)
                            addedNode = AddNode(groupedParentNode, document);
                        else
                            addedNode = AddNode(parentNode, document);
                    }
                    else
                        addedNode = AddNode(parentNode, document);
                    // Null means the document was invisible; such documents are not expanded,
                    // cannot act as parents and are left out of the duplicate check.
                    if (addedNode != null)
                    {
                        addedNode.Expand();
                        groupedTreeNodes.Add(addedNode);
                    }
                }
                // Descriptions are compared within one group only, so equal descriptions in
                // different groups never get a time suffix.
                if (showTimeForRepeatedDocuments)
                    UpdateRepeatedDocumentsDescriptions(groupedTreeNodes);
            }
        }

        public void AddNodeForUnknownUnreceivedDocuments([NotNull] IDC dc)
        {
            if (dc == null)
                throw new ArgumentNullException("dc");
            var unreceiveDocument = FindUnknownUnreceivedDocumentOrDefault(dc);
            if (unreceiveDocument != null)
            {
                // A single node with a fixed caption stands for the first unknown-documents
                // failure; it has no children.
                var treeNode = AddNode("Неизвестные незагруженные документы", ReportsSenderImagesAccessor.UnreceivedDocument.Small);
                treeNode.Tag = unreceiveDocument;
                treeNode.ForeColor = Color.Red;
                treeNode.Expand();
            }
        }

        /// <summary>
        /// Call after all nodes are added. Only root nodes whose Tag is an instance of documentType
        /// are moved, and nothing changes when none match.
        /// </summary>
        public void GroupDocumentsToNode([NotNull] Type documentType, string groupText, Image groupImage)
        {
            TreeNode groupTreeNode = null;
            for (var i = 0; i < nodes.Count; i++)
            {
                var childTreeNode = nodes[i];
                if (childTreeNode.Tag == null || !documentType.IsInstanceOfType(childTreeNode.Tag))
                    continue;
                if (groupTreeNode == null)
                {
                    var imageIndex = imageCollection.GetImageIndex(groupImage);
                    groupTreeNode = new TreeNode(groupText, imageIndex, imageIndex);
                    // The group node takes the slot of the first matching node; i++ keeps i
                    // pointing at that node, now one slot further on.
                    nodes.Insert(i++, groupTreeNode);
                }
                groupTreeNode.Nodes.Add(childTreeNode);
                nodes.Remove(childTreeNode);
                // Removal shifts later nodes left, so i is stepped back to revisit the node that
                // moved into this slot. Example: [X, D1, Y, D2] becomes [G, Y], with G holding D1
                // and D2.
                i--;
            }
        }

        public TreeNode[] GetNodes()
        {
            // Returns a copy, so later changes to the builder's list do not alter the array.
            return nodes.ToArray();
        }

        protected TreeNode AddNode(string text, Image image)
        {
            var imageIndex = imageCollection.GetImageIndex(image);
            var node = new TreeNode(text, imageIndex, imageIndex);
            nodes.Add(node);
            return node;
        }

        private static UnreceivedDocument FindUnknownUnreceivedDocumentOrDefault(IDC dc)
        {
            // Returns only the first match, or null when the DC has none.
            return dc.FindDocuments<UnreceivedDocument>().FirstOrDefault(x => x.BadTransactionInfo.TransactionName == TransactionType.UnknownDocuments);
        }

        /// <summary>
        /// Uses the plain description; AddNodes may later rewrite the text with a time suffix.
        /// </summary>
        private TreeNode AddNode([CanBeNull] TreeNode parentNode = null, [CanBeNull] IDocument document = null)
        {
            return AddNode(parentNode, document, getDocumentDescription);
        }

        private static IDocument[] FindUnreceivedDocuments(IDC dc, IList<DocumentMatch> match)
        {
            var transactions = criticalTransactionsMap.GetCriticalTransactions(dc.DCType, match);
            return dc.FindDocuments<UnreceivedDocument>().Where(document => transactions.Contains(document.BadTransactionInfo.TransactionName)).Cast<IDocument>().ToArray();
        }

        private void UpdateRepeatedDocumentsDescriptions(List<TreeNode> treeNodes)
        {
            var documents = treeNodes.Select(node => (IDocument)node.Tag);
            treeNodes.ForEach(node => { node.Text = GetDocumentDescription((IDocument)node.Tag, documents); });
        }

        private TreeNode FindDocumentNode(List<TreeNode> treeNodes, Guid docId)
        {
            return treeNodes.Find(node => ((IDocument)node.Tag).Id == docId);
        }

        [CanBeNull]
        private TreeNode AddNode([CanBeNull] TreeNode parentNode, [CanBeNull] IDocument document, [NotNull] Func<IDocument, string> getText)
        {
            // Null and invisible documents produce no node, and callers receive null.
            if (document == null || !document.IsVisible)
                return null;
            var node = CreateNode(document, getText);
            if (node == null)
                return null;
            if (parentNode == null)
                nodes.Add(node);
            else
                parentNode.Nodes.Add(node);
            return node;
        }

        [CanBeNull]
        private TreeNode CreateNode([CanBeNull] IDocument document, [NotNull] Func<IDocument, string> getText)
        {
            if (document == null || !document.IsVisible)
                return null;
            var imageIndex = imageCollection.GetImageIndex(documentImageMap.GetImage(document));
            var result = new TreeNode(getText(document), imageIndex, imageIndex) {Tag = document};
            // Unreceived documents are drawn in red to set them apart from received ones.
            if (document is UnreceivedDocument)
                result.ForeColor = Color.Red;
            return result;
        }

        private static string GetDocumentDescription(IDocument document, IEnumerable<IDocument> documents)
        {
            // The count includes the document itself, so 1 means its description is unique among
            // documents with the same ParentDocument; otherwise the local creation time is
            // appended. Example: two root documents both described Receipt become Receipt (HH:mm
            // dd.MM.yy), each with its own time.
            return (CountDocumentsSameText(documents, document) == 1 ? getDocumentDescription : getDocumentDescriptionWithTime)(document);
        }

        private static int CountDocumentsSameText(IEnumerable<IDocument> documents, IDocument document)
        {
            return documents.Count(doc => doc.Description == document.Description && doc.ParentDocument == document.ParentDocument);
        }

        private static readonly Func<IDocument, string> getDocumentDescription = doc => doc.Description;

        private static readonly Func<IDocument, string> getDocumentDescriptionWithTime = doc => doc.Description + " (" + DateTimeFormats.ToString(doc.CreateTime.ToLocalTime(), "HH:mm dd.MM.yy") + ")";
    }
}
