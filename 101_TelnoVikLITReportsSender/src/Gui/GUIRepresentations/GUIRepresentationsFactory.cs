/*
 * Chooses the GUI representation for a selected tree object and wraps it. Stage entries get a
 * StageInfoGuiRepresentation with the child objects, and non-documents get the empty
 * representation. Documents get the type the type provider finds for the pair of document class
 * and DC class, and the creator instantiates it. The result is then wrapped in an adapter
 * according to content availability, storage location and size, as judged by the content
 * properties detector.
 */
using System;
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools;

using RoboContainer.Infection;

using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Fns;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class GUIRepresentationsFactory : IGUIRepresentationsFactory
    {
        /// <summary>
        /// The parameterless path builds its own collaborators and takes the detector settings from
        /// the shared settings instance.
        /// </summary>
        public GUIRepresentationsFactory()
            : this(new GuiRepresentationTypeProvider(), new DocumentGuiRepresentationCreator(),
                   new DocumentContentPropertiesDetector(KELiteCoreSettingsProvider.Instance.Settings))
        {
        }

        [ContainerConstructor]
        public GUIRepresentationsFactory([NotNull]
                                         IGuiRepresentationTypeProvider guiRepresentationTypeProvider,
                                         [NotNull]IDocumentGuiRepresentationCreator documentGuiRepresentationCreator,
                                         [NotNull]IDocumentContentPropertiesDetector documentContentPropertiesDetector)
        {
            if(guiRepresentationTypeProvider == null)
                throw new ArgumentNullException("guiRepresentationTypeProvider");

            if(documentGuiRepresentationCreator == null)
                throw new ArgumentNullException("documentGuiRepresentationCreator");

            if(documentContentPropertiesDetector == null)
                throw new ArgumentNullException("documentContentPropertiesDetector");

            this.guiRepresentationTypeProvider = guiRepresentationTypeProvider;
            this.documentGuiRepresentationCreator = documentGuiRepresentationCreator;
            this.documentContentPropertiesDetector = documentContentPropertiesDetector;
        }

        public IDocumentGuiRepresentation CreateRepresentation(object obj,
                                                               IList<DescribedNodeObject> childObjs = null)
        {
            // Stage nodes are checked first, and they are the only case that receives childObjs.
            if(obj is StageInfo)
                return new StageInfoGuiRepresentation((StageInfo)obj, childObjs);

            if(!(obj is IDocument))
                return new EmptyDocumentGuiRepresentation(obj);
            var document = (IDocument)obj;

            Type objType = document.GetType();
            Type dcType = document.DC.GetType();

            // The lookup uses both the runtime document class and the runtime class of its DC, so
            // one document class can map to different representations depending on its DC class.
            Type guiRepresentation = guiRepresentationTypeProvider.FindType(objType, dcType);
            if(guiRepresentation == null)
                throw new ApplicationException(
                    string.Format("Не найден объект-представитель для типа documentType='{0}', dcType='{1}'.", objType, dcType));

            // The representation is built before content availability is known, so the creator
            // runs even for documents whose content turns out to be unavailable.
            IDocumentGuiRepresentation representation = documentGuiRepresentationCreator.Create(guiRepresentation, document);

            IDocumentContent content = document.GetDocumentContent();
            // Unavailable content is checked before CanDisplay is read, because reading CanDisplay
            // on a DocumentGuiRepresentation builds and caches its view info.
            if(!content.IsAvailable)
                return new UnaccessibleDocumentGuiRepresentationAdapter(representation);
            // Reports outside blob storage get the file-system adapter even when they cannot be
            // displayed. Other types reach that adapter only after the CanDisplay check below.
            if(guiRepresentation == typeof(ReportGuiRepresentation) &&
               !documentContentPropertiesDetector.HasBlobLocation(content))
                return new FileSystemDocumentGuiRepresentationAdapter(representation, content);

            if(!representation.CanDisplay)
                return representation;

            if(!documentContentPropertiesDetector.HasBlobLocation(content))
                return new FileSystemDocumentGuiRepresentationAdapter(representation, content);

            // Displayable documents in blob storage that fail the size check keep open, save and
            // print, but they are shown with a too-large message.
            if(!documentContentPropertiesDetector.HasDisplayableSize(content))
                return new UndisplayedDocumentGuiRepresentationAdapter(representation);

            return representation;
        }


        private readonly IDocumentContentPropertiesDetector documentContentPropertiesDetector;
        private readonly IGuiRepresentationTypeProvider guiRepresentationTypeProvider;
        private readonly IDocumentGuiRepresentationCreator documentGuiRepresentationCreator;
    }
}
