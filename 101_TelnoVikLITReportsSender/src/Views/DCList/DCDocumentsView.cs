/*
 * Splits the area into a document tree on the left and the selected document on the right.
 * Selecting a tree node goes through ShowNode, which asks the representations factory for a
 * representation, and then ShowRepresentation. ShowRepresentation shows either the alternative
 * view or the plain-text box, enables the buttons and raises Rebuilded. The current representation
 * is shared with the signatures view through GetRepresentation. Buttons and view links go through
 * WithRepresentation to ActionsProvider, so they do nothing until that property is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Views.DCList
{
    /// <summary>
    /// The documents of the selected docflow under the list: their tree as the kind's presentation builds it, and the
    /// selected document: its text (HTML shown as its text), or its alternative view (with links and buttons), its
    /// signatures, and the buttons that save, open and print it.
    /// </summary>
    public class DCDocumentsView : UserControl, IDocumentSelectable, IGUIRepresentationProvider
    {
        public DCDocumentsView()
        {
            // The tree's ImageList is wrapped in ImageCollectionExtended and handed to
            // CreateNodes, so node icons point into this same list.
            var imageList = new ImageList {ColorDepth = ColorDepth.Depth32Bit, ImageSize = new System.Drawing.Size(16, 16)};
            imageCollection = new ImageCollectionExtended(imageList);
            documentsTreeView = new TreeView {Dock = DockStyle.Fill, HideSelection = false, ImageList = imageList, ShowNodeToolTips = true};
            // Programmatic selection, as in ShowDC and SelectDocument, also rebuilds the right
            // pane.
            documentsTreeView.AfterSelect += (sender, args) => ShowNode(args.Node);

            saveButton = new ToolStripButton("Сохранить", null, (sender, args) => WithRepresentation(ActionsProvider.SaveDocument));
            openButton = new ToolStripButton("Открыть", null, (sender, args) => WithRepresentation(ActionsProvider.OpenDocument));
            printButton = new ToolStripButton("Печать", null, (sender, args) => WithRepresentation(ActionsProvider.PrintDocument));
            toolStrip = new ToolStrip(saveButton, openButton, printButton) {Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden};
            alternativeViewControl = new AlternativeViewControl {Dock = DockStyle.Top, Visible = false};
            alternativeViewControl.LinkClicked += (sender, args) => WithRepresentation(representation => ActionsProvider.HandleViewLink(representation, args.LinkData));
            alternativeViewControl.ButtonClicked += (sender, args) => WithRepresentation(representation => ActionsProvider.HandleViewButton(representation, args.Action));
            // The signatures view reads the current representation back through this control's
            // GetRepresentation.
            alternativeViewControl.SignaturesView.GuiRepresentationProvider = this;
            contentTextBox = new TextBox {Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = true};

            // Controls added later are docked first. So the tool strip takes the top edge, the
            // alternative view sits below it, and the text box fills what is left.
            splitContainer = new SplitContainer {Dock = DockStyle.Fill, Orientation = Orientation.Vertical};
            splitContainer.Panel1.Controls.Add(documentsTreeView);
            splitContainer.Panel2.Controls.Add(contentTextBox);
            splitContainer.Panel2.Controls.Add(alternativeViewControl);
            splitContainer.Panel2.Controls.Add(toolStrip);
            Controls.Add(splitContainer);
            // The control starts on the empty document with every button disabled.
            ShowRepresentation(null);
        }

        /// <summary>
        /// Rebuilded is raised after every change of representation. The empty default delegate
        /// lets it be invoked without a null check.
        /// </summary>
        public event Action Rebuilded = delegate { };

        /// <summary>What the buttons and the alternative view's links do.</summary>
        public IDocumentRepresentationActionsProvider ActionsProvider { get; set; }

        public int DocumentTreeViewWidth
        {
            get => splitContainer.SplitterDistance;
            set
            {
                // Values that are zero or less, or not below the container's width, are ignored.
                // For example, a saved 900 on a 600-wide container keeps the current split.
                if (value > 0 && value < splitContainer.Width)
                    splitContainer.SplitterDistance = value;
            }
        }

        public IDocumentGuiRepresentation GetRepresentation()
        {
            return representation;
        }

        /// <summary>The documents of the docflow, the first selected.</summary>
        public void ShowDC([NotNull] IDC dc, [NotNull] IDCPresentation presentation)
        {
            // The try/finally ends the tree update even if the presentation throws. Init runs
            // before CreateNodes. Tooltips are set only after the nodes are in the tree, at every
            // depth.
            documentsTreeView.BeginUpdate();
            try
            {
                documentsTreeView.Nodes.Clear();
                presentation.DcViewPresentation.Init(documentsTreeView);
                documentsTreeView.Nodes.AddRange(presentation.DcViewPresentation.CreateNodes(imageCollection, dc));
                foreach (var node in AllNodes(documentsTreeView.Nodes))
                    node.ToolTipText = presentation.DcViewPresentation.GetHint(node);
                documentsTreeView.ExpandAll();
            }
            finally
            {
                documentsTreeView.EndUpdate();
            }
            // Setting SelectedNode fires AfterSelect and so shows that node. An empty tree falls
            // back to the empty document instead.
            if (documentsTreeView.Nodes.Count > 0)
                documentsTreeView.SelectedNode = documentsTreeView.Nodes[0];
            else
                ShowRepresentation(null);
        }

        public void Clear()
        {
            documentsTreeView.Nodes.Clear();
            ShowRepresentation(null);
        }

        public void SelectDocument(Guid documentId)
        {
            // Nodes are searched depth first and the first match wins. An unknown id leaves the
            // selection as it is.
            var node = AllNodes(documentsTreeView.Nodes).FirstOrDefault(n => n.Tag is IDocument document && document.Id == documentId);
            if (node != null)
                documentsTreeView.SelectedNode = node;
        }

        private void ShowNode(TreeNode node)
        {
            // Every descendant is passed with its depth relative to the selected node: a child
            // gets 1 and a grandchild gets 2.
            var children = AllNodes(node.Nodes).Select(child => new DescribedNodeObject(child.Tag, child.Text, child.Level - node.Level)).ToList();
            // The factory is created on the first selection and reused after that.
            ShowRepresentation((representationsFactory ?? (representationsFactory = new GUIRepresentationsFactory())).CreateRepresentation(node.Tag, children));
        }

        private void ShowRepresentation([CanBeNull] IDocumentGuiRepresentation newRepresentation)
        {
            // With nothing selected the view holds the empty document, which the signatures' view reads too.
            representation = newRepresentation ?? new EmptyDocumentGuiRepresentation(null);
            // The alternative view is read from the new representation, so the empty document
            // never shows one.
            var alternativeView = newRepresentation?.GetAlternativeViewInfo();
            alternativeViewControl.SetViewInfo(alternativeView);
            alternativeViewControl.Visible = alternativeView != null;
            // Text is produced only when the representation reports CanDisplay; otherwise the box
            // is emptied.
            contentTextBox.Text = newRepresentation != null && newRepresentation.CanDisplay ? ToDisplayText(newRepresentation.GetDocumentViewInfo()) : string.Empty;
            // Exactly one of the alternative view and the text box is visible at a time.
            contentTextBox.Visible = alternativeView == null;
            saveButton.Enabled = newRepresentation != null && newRepresentation.CanSave;
            openButton.Enabled = newRepresentation != null && newRepresentation.CanOpen;
            printButton.Enabled = newRepresentation != null && newRepresentation.CanPrint;
            Rebuilded();
        }

        private static string ToDisplayText(IDocumentViewInfo viewInfo)
        {
            var text = viewInfo.GetDisplayText() ?? string.Empty;
            if (viewInfo.ContentType != ContentType.Html)
                return text;
            // Breaks and closing paragraph, div, row and heading tags become newlines, then every
            // other tag is removed and entities are decoded. For example, "<p>a</p><p>b&amp;c</p>"
            // becomes "a", a newline, "b&c" and a final newline.
            var withBreaks = Regex.Replace(text, @"<\s*(br|/p|/div|/tr|/h\d)\s*/?>", Environment.NewLine, RegexOptions.IgnoreCase);
            return System.Net.WebUtility.HtmlDecode(Regex.Replace(withBreaks, "<[^>]*>", string.Empty));
        }

        private void WithRepresentation(Action<IDocumentGuiRepresentation> action)
        {
            // After the constructor, representation is never null, so in practice this waits on
            // ActionsProvider.
            if (representation != null && ActionsProvider != null)
                action(representation);
        }

        /// <summary>
        /// Walks the nodes lazily in pre-order, each parent before its children.
        /// </summary>
        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        private IGUIRepresentationsFactory representationsFactory;
        private readonly ImageCollectionExtended imageCollection;
        private readonly TreeView documentsTreeView;
        private readonly SplitContainer splitContainer;
        private readonly ToolStrip toolStrip;
        private readonly ToolStripButton saveButton;
        private readonly ToolStripButton openButton;
        private readonly ToolStripButton printButton;
        private readonly AlternativeViewControl alternativeViewControl;
        private readonly TextBox contentTextBox;
        private IDocumentGuiRepresentation representation;
    }
}
