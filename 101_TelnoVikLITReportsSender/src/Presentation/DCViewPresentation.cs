/*
 * Base for the document tree of a selected circulation. Subclasses build the tree nodes. This
 * class registers the unreceived-document icon, sets up the TreeView and supplies node hints.
 */
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public abstract class DCViewPresentation
    {
        protected DCViewPresentation([NotNull]IDocumentImageMap imageMap)
        {
            // Registering here changes the caller's map. With DocumentImageMap, passing the same
            // map to a second constructor throws, because Add rejects a type that is already
            // present.
            imageMap.Add<UnreceivedDocument>(Images.ReportsSenderImagesAccessor.UnreceivedDocument.Small);
            ImageMap = imageMap;
        }

        [NotNull]
        public abstract TreeNode[] CreateNodes([NotNull]IImageCollectionExtended imageCollection, [NotNull]IDC dc);

        public void Init([NotNull] TreeView treeView)
        {
            treeView.ShowPlusMinus = ShowTreePlusMinus;
        }

        public virtual string GetHint(TreeNode node)
        {
            // Any node whose Tag is not an IDocument, including a null Tag, gets an empty hint.
            var document = node.Tag as IDocument;
            if (document == null)
                return string.Empty;
            return document.FileName;
        }

        [NotNull]
        protected static DocumentsTreeBuilder CreateBuilder([NotNull]IDocumentImageMap documentImageMap, [NotNull]IImageCollectionExtended imageCollection)
        {
            return new DocumentsTreeBuilder(documentImageMap, imageCollection);
        }

        [NotNull]
        protected IDocumentImageMap ImageMap { get; private set; }

        protected virtual bool ShowTreePlusMinus { get { return true; } }

        /// <summary>
        /// Static, so one provider instance is shared by every subclass and instance.
        /// </summary>
        [NotNull] protected static IDCPresentationImageProvider dcPresentationImageProvider = new DCPresentationImageProvider();
    }
}
