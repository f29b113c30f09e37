/*
 * Builds the folder and file names used when a document circulation is exported to disk.
 * GetDirectoryFor puts each circulation under the configured base directory, optionally inside a
 * per-organization group folder, in a subfolder named from the circulation's kind and Id.
 * GetFilenameFor asks the GUI representation factory for a document's export name, and
 * GetSignatureFileName derives a signature file name from that document file. A group folder's
 * name joins an organization's registration code with its title, which is cleaned of invalid
 * file-name characters and cut near 30 characters.
 */
using System;
using System.Text.RegularExpressions;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    internal class ExportDCPathProvider : IExportDCPathProvider
    {
        public ExportDCPathProvider([NotNull] IExportDCSettings exportDCSettings, [NotNull] IGUIRepresentationsFactory guiRepresentationsFactory)
        {
            if(exportDCSettings == null)
                throw new ArgumentNullException("exportDCSettings");
            if(guiRepresentationsFactory == null)
                throw new ArgumentNullException("guiRepresentationsFactory");
            this.exportDCSettings = exportDCSettings;
            this.guiRepresentationsFactory = guiRepresentationsFactory;
        }

        public Directory GetDirectoryFor(IDC dc)
        {
            // Example: with grouping on, an FSS circulation with Id 42 whose organization has
            // FssRegNumber "123" and title "Alpha" maps to BaseDirectory\123 Alpha\Отчет ФСС_42.
            // With grouping off, the group level is skipped.
            return (exportDCSettings.GroupByOrganizations ? exportDCSettings.BaseDirectory.GetDirectory(GetGroupDirectoryFor(dc)) : exportDCSettings.BaseDirectory).GetDirectory(string.Format("{0}_{1}", GetDCTypeName(dc), dc.Id));
        }

        public string GetSignatureFileName(ISignature signature, File documentFile)
        {
            // The extension text is the description found for the signature's type, so "doc.xml"
            // becomes "doc(<description>).sig".
            string extension = SignatureTypeDescriptor.FindDescription(signature.SignatureTypeObsolete);
            return documentFile.NameWithoutExtension + "(" + extension + ").sig";
        }

        public string GetFilenameFor(IDocument document)
        {
            IDocumentGuiRepresentation representation = guiRepresentationsFactory.CreateRepresentation(document, null);
            // An EmptyDocumentGuiRepresentation means the factory knows no representation for this
            // document type, so no export name can be built and the export stops with an error.
            if(representation is EmptyDocumentGuiRepresentation)
                throw new ApplicationException(string.Format("Ошибка при экcпорте документа. Не удалось найти представление для документа с типом \"{0}\"", document.GetType()));

            // The extension comes from the document's content type, and the representation builds
            // the name around it. A null or empty result is treated as a failure.
            string result = representation.FilenameInfo.GetExportFilename(document.ContentType.FindExtension());
            if(string.IsNullOrEmpty(result))
                throw new ApplicationException(string.Format("Ошибка при экcпорте документа. Не удалось определить имя файла для документа с типом \"{0}\"", document.GetType()));
            return result;
        }

        private static string GetStringSafely(string originalString, int maxLength)
        {
            // Invalid characters are replaced before truncation, so the length check applies to
            // the text as it will appear on disk.
            return Trunc(new FileSystemUtils().ReplaceInvalidFileNameCharsWithUnderscore(originalString), maxLength);
        }

        private static string Trunc(string text, int length)
        {
            if(text.Length <= length)
                return text;

            // The cut is not made exactly at length. The search starts at that index for the first
            // character that is not a letter, so the word that crosses the limit is kept whole.
            // Example: "Alpha Beta Gamma" with length 8 finds the space at index 10 and returns
            // "Alpha Beta". If no non-letter follows, the whole text is returned, so the result
            // can be longer than length.
            var rex = new Regex(@"\P{L}");
            Match m = rex.Match(text, length);
            if(m.Success)
                return text.Substring(0, m.Index);

            return text;
        }

        private static string GetGroupDirectoryFor(IDC dc)
        {
            // The checks run in this order and the first match wins, so a circulation implementing
            // several of these interfaces is grouped by the earliest one. Any other type throws
            // ArgumentException.
            if(dc is IFssDC)
                return GetGroupDirectoryFor(((IFssDC)dc).Organization, "Нет организации", o => o.FssRegNumber);

            if(dc is IStatReportDC)
                return GetGroupDirectoryFor(((IStatReportDC)dc).Organization, "Нет организации", o => o.Okpo);

            var pfrDc = dc as IPfrDC;
            if(pfrDc != null)
                return GetGroupDirectoryFor(((IPfrSubjectsProvider)pfrDc).PfrOrganization, "Нет страхователя", o => pfrDc.PfrRegistrationNumber);

            if(dc is IOrganizationInspectionSubjectsProvider)
                return GetGroupDirectoryFor(((IOrganizationInspectionSubjectsProvider)dc).Organization, "Нет организации", o => o.GetInnKpp().ToString());

            var sfrReportDc = dc as ISfrReportDC;
            // For SFR the prefix is likewise taken from the circulation's report rather than from
            // the organization.
            if(sfrReportDc != null)
                return GetGroupDirectoryFor(((ISfrReportDC)dc).Organization, "Нет страхователя", o => sfrReportDc.GetReport().SfrRegistrationNumber);

            throw new ArgumentException(string.Format("Тип переданного документооборота {0} не поддерживатеся.", dc.GetType()));
        }

        private static string GetDCTypeName(IDC dc)
        {
            switch(dc.DCType)
            {
            case DCType.Fns:
                return "Отчет ФНС";
            case DCType.Pfr:
                return "Сведения ПФР";
            case DCType.Letter:
                // Letters are split by UI status, so newsletters get their own folder name. A
                // DCType without a case here throws ArgumentOutOfRangeException.
                return dc.UIStatus == LetterDCStatuses.NewsLetter ? "Рассылка" : "Письмо";
            case DCType.Ion:
                return "Запрос ИОН";
            case DCType.Fss:
                return "Отчет ФСС";
            case DCType.StatReport:
                return "Отчет Росстат";
            case DCType.FnsRepresentation:
                return "Представление ФНС";
            case DCType.Sfr:
                return "Отчет СФР";
            default:
                throw new ArgumentOutOfRangeException();
            }
        }

        private static string GetGroupDirectoryFor<Org>([CanBeNull] Org organization, [NotNull] string defaultOrganizationName, Func<Org, string> getOrgPrefix) where Org : IOrganization
        {
            // A null organization yields the fixed default name passed by the caller, so all such
            // circulations share one group folder.
            if(organization != null)
                return GetGroupDirectoryName(getOrgPrefix(organization), organization.Title);
            return defaultOrganizationName;
        }

        /// <summary>The pension fund's insurer: its folder is named as an organization's.</summary>
        private static string GetGroupDirectoryFor([CanBeNull] IPFROrganization organization, [NotNull] string defaultOrganizationName, Func<IPFROrganization, string> getOrgPrefix)
        {
            if(organization != null)
                return GetGroupDirectoryName(getOrgPrefix(organization), organization.Title);
            return defaultOrganizationName;
        }

        private static string GetGroupDirectoryName([CanBeNull] string prefix, string title)
        {
            // A null prefix becomes empty, and Trim drops the separating space, e.g. prefix null
            // with title "Alpha" gives "Alpha".
            return ((prefix ?? string.Empty) + " " + GetStringSafely(title, 30)).Trim();
        }

        [NotNull] private readonly IGUIRepresentationsFactory guiRepresentationsFactory;
        [NotNull] private readonly IExportDCSettings exportDCSettings;
    }
}
