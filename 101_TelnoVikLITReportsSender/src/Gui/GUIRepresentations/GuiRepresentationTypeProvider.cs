using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    /// <summary>
    /// The representation of a document, as the program's classes declare it with <see cref="RepresentationForAttribute"/>:
    /// of those that take the document (its own class, or a class it derives from when the declaration is for
    /// inheritors) and its docflow (any, when none is named), the one for the nearest class, one for the docflow first.
    /// </summary>
    public class GuiRepresentationTypeProvider : IGuiRepresentationTypeProvider
    {
        public GuiRepresentationTypeProvider()
        {
            declarations = typeof(GuiRepresentationTypeProvider).Assembly.GetTypes()
                                   .Where(type => typeof(IDocumentGuiRepresentation).IsAssignableFrom(type) && !type.IsAbstract)
                                   .SelectMany(type => type.GetCustomAttributes<RepresentationForAttribute>(false).Select(attribute => Tuple.Create(attribute, type)))
                                   .ToList();
        }

        public Type FindType(Type documentType, Type dcType)
        {
            return declarations.Where(declaration => Takes(declaration.Item1, documentType, dcType))
                               .OrderBy(declaration => Distance(documentType, declaration.Item1.Document))
                               .ThenBy(declaration => declaration.Item1.DC == null ? 1 : 0)
                               .Select(declaration => declaration.Item2)
                               .FirstOrDefault();
        }

        private static bool Takes(RepresentationForAttribute attribute, Type documentType, Type dcType)
        {
            var forDocument = attribute.Document == documentType || attribute.ForInheritors && attribute.Document.IsAssignableFrom(documentType);
            return forDocument && (attribute.DC == null || attribute.DC.IsAssignableFrom(dcType));
        }

        /// <summary>How many steps up from the document's class the declared class is (an interface counts as far).</summary>
        private static int Distance(Type documentType, Type declared)
        {
            var distance = 0;
            for (var type = documentType; type != null; type = type.BaseType, distance++)
            {
                if (type == declared)
                    return distance;
            }
            return int.MaxValue;
        }

        private readonly List<Tuple<RepresentationForAttribute, Type>> declarations;
    }

    /// <summary>Makes the representation of the class for the document, with the view info factory and the print check of the program.</summary>
    public class DocumentGuiRepresentationCreator : IDocumentGuiRepresentationCreator
    {
        public DocumentGuiRepresentationCreator()
            : this(new DocumentViewInfoFactory(), KEContainer.Instance.Get<IPrintPossibilityDetector>())
        {
        }

        public DocumentGuiRepresentationCreator([NotNull] IDocumentViewInfoFactory documentViewInfoFactory,
                                                [NotNull] IPrintPossibilityDetector printPossibilityDetector)
        {
            this.documentViewInfoFactory = documentViewInfoFactory ?? throw new ArgumentNullException(nameof(documentViewInfoFactory));
            this.printPossibilityDetector = printPossibilityDetector ?? throw new ArgumentNullException(nameof(printPossibilityDetector));
        }

        public IDocumentGuiRepresentation Create(Type guiRepresentationType, IDocument document)
        {
            return (IDocumentGuiRepresentation)Activator.CreateInstance(guiRepresentationType, document, documentViewInfoFactory, printPossibilityDetector);
        }

        private readonly IDocumentViewInfoFactory documentViewInfoFactory;
        private readonly IPrintPossibilityDetector printPossibilityDetector;
    }
}
