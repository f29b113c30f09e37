/*
 * Representation for a stage node in the document tree. It offers no document content, only an
 * alternative view with the stage text and, when the stage has child documents, a list of indented
 * links to them. Child objects are filtered to documents, and their levels are shifted so the
 * shallowest is zero. Each document gets link text and link data from the generator, and the link
 * data is attached to the view after the text is built.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class StageInfoGuiRepresentation : IDocumentGuiRepresentation
    {
        public StageInfoGuiRepresentation([NotNull]StageInfo stageInfo, IList<DescribedNodeObject> childObjects)
            :this(stageInfo, childObjects, new ViewLinkDataGenerator())
        {
        }

        public StageInfoGuiRepresentation([NotNull]StageInfo stageInfo, IList<DescribedNodeObject> childObjects,
                                          IViewLinkDataGenerator linkDataGenerator)
        {
            this.stageInfo = stageInfo;
            this.childObjects = childObjects;
            this.linkDataGenerator = linkDataGenerator;
        }

        public IDocumentViewInfo GetDocumentViewInfo()
        {
            return new DocumentViewInfo(ContentType.Empty, "", null);
        }

        public IAlternativeViewInfo GetAlternativeViewInfo()
        {
            IList<DescribedNodeObject> stageDescribedDocuments = GetStageDescribedDocuments();
            // With no child documents, the view shows the stage text with an empty body and no
            // links.
            if (stageDescribedDocuments.Count == 0)
                return new AlternativeViewInfo(stageInfo.Text, string.Empty);

            string text = "На этом этапе появились документы:\n";
            // Levels are made relative to the shallowest document, and each level adds four
            // spaces; for example, levels 3 and 4 give no padding and four spaces.
            int minLevel = stageDescribedDocuments.Min(d => d.Level);
            var viewLinkDatas = new List<ViewLinkData>();
            foreach(var stage in stageDescribedDocuments)
            {
                var document = (IDocument)stage.Object;
                int level =  stage.Level - minLevel;
                var levelPadding = new string(' ', level * 4);
                var linkText = GetLinkText(stage.Description, document.Description, document.UserType);
                viewLinkDatas.Add(linkDataGenerator.CreateDocumentLinkData(linkText, document.Id));
                // Link text is wrapped in double braces and the rest of the description follows
                // it. For description 'Report No 5' and user type 'Report', the line is
                // '{{Report}} No 5'. When the link text is the whole description, nothing follows
                // it.
                text = text + levelPadding + "{{" + linkText + "}}" + stage.Description.Substring(linkText.Length) + "\n";
            }
            var alternativeViewInfo = new AlternativeViewInfo(stageInfo.Text, text);
            foreach(var viewLinkData in viewLinkDatas)
            {
                alternativeViewInfo.AddLink(viewLinkData);
            }
            return alternativeViewInfo;
        }

        public DCType DCType { get; private set; }
        public bool CanDisplay { get { return false; } }
        public bool CanOpen { get { return false; } }
        public bool CanSave { get { return false; } }
        public bool CanPrint { get { return false; } }
        public IList<ISignature> Signatures { get { return new List<ISignature>(); } }
        public SaveFileDialogInfo SaveFileDialogInfo { get { return null; } }
        public FilenameInfo FilenameInfo { get { return null; } }

        private string GetLinkText([NotNull]string fullText,
                                   [NotNull]string documentDescription, [NotNull]string documentUserType)
        {
            // The user type takes priority over the description when both are prefixes of the full
            // text. If neither is a prefix, the whole text becomes the link.
            if(fullText.StartsWith(documentUserType))
                return documentUserType;
            if(fullText.StartsWith(documentDescription))
                return documentDescription;
            return fullText;
        }

        [NotNull]
        private IList<DescribedNodeObject> GetStageDescribedDocuments()
        {
            if(childObjects == null)
                return new List<DescribedNodeObject>();
            return childObjects.Where(describedObject => describedObject.Object is IDocument).ToList();
        }

        private readonly StageInfo stageInfo;
        private readonly IList<DescribedNodeObject> childObjects;
        private readonly IViewLinkDataGenerator linkDataGenerator;
    }
}
