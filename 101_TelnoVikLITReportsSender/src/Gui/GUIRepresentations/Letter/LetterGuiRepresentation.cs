/*
 * Representation for letter documents. It names saved files after the letter topic, and for PFR
 * letters without content it shows a deleted-document view.
 */
using System.IO;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;

using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Pfr;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Letter
{
    [RepresentationFor(typeof(LetterDocument))]
    public class LetterGuiRepresentation : DocumentGuiRepresentation
    {
        public LetterGuiRepresentation([NotNull]ILetterDocument document, [NotNull]IDocumentViewInfoFactory documentViewInfoFactory,
                                       [NotNull]IPrintPossibilityDetector printPossibilityDetector)
            : base(document, documentViewInfoFactory, printPossibilityDetector)
        {
            letterDocument = document;
        }

        public override IAlternativeViewInfo GetAlternativeViewInfo()
        {
            // Only a PFR letter with no content gets the deleted view; any other letter returns
            // null, as the base does.
            if(!representedDocument.HasContent() && (representedDocument.DC is IPfrLetterDC))
                return PfrDeletedViewInfoFactory.Create();
            return null;
        }

        public override FilenameInfo FilenameInfo
        {
            get { return new FilenameInfo(GetFileName()); }
        }

        private string GetFileName()
        {
            // A null or empty topic falls back to the fixed default file name.
            if(!string.IsNullOrEmpty(letterDocument.Topic))
            {
                string topic = letterDocument.Topic;
                // Each character that is invalid in file names becomes '_', and the topic is cut
                // to 100 characters before the extension is added. For example, a 150-character
                // topic starting 'A/B' gives 'A_B…' cut to 100 characters plus '.txt', 104
                // characters in all.
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                    topic = topic.Replace(invalidChar, '_');
                topic = topic.Length < 100 ? topic : topic.Substring(0, 100);
                return topic + ".txt";
            }
            return "Текст письма.txt";
        }

        [NotNull]
        private readonly ILetterDocument letterDocument;
    }
}
