// TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport: the documents of the docflows written out to a folder of the
// user's, each in the folder of its docflow's kind and organization, under a licence that names the feature.
using System;
using System.IO;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport
{
    public class AutoExportSettings
    {
        /// <summary>The folder the documents are written to.</summary>
        public string Folder { get; set; }
    }

    public interface IDocumentExporter
    {
        /// <summary>Writes the document's content to the export folder (nothing for one not downloaded or not to be exported).</summary>
        void Export(IDocument document);
    }

    public class DocumentExporter : IDocumentExporter
    {
        private readonly ILicenceInfoProvider licenceInfoProvider;
        private readonly IKELiteCoreSettings settings;

        public DocumentExporter(ILicenceInfoProvider licenceInfoProvider, IKELiteCoreSettings settings)
        {
            this.licenceInfoProvider = licenceInfoProvider ?? throw new ArgumentNullException(nameof(licenceInfoProvider));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public void Export(IDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            var features = licenceInfoProvider.GetLicenceInfo()?.LicencedFeatures;
            if (features == null || !features.Contains(LicencedFeature.AutoExport))
                throw new InvalidOperationException("Выгрузка документов не входит в лицензию программы");
            var root = settings.AutoExport?.Folder;
            if (string.IsNullOrWhiteSpace(root))
                throw new InvalidOperationException("Не задана папка выгрузки документов");
            if (!document.IsExportable || !document.HasContent())
                return;
            var dc = document.DC;
            var organization = dc?.Organization?.GetInnKpp().ToString() ?? "Без организации";
            var folder = Path.Combine(root, Clean(dc?.DCType.GetEnumDescription() ?? "Документы"), Clean(organization), (dc?.CreateTime ?? document.CreateTime).ToString("yyyy-MM-dd"));
            Directory.CreateDirectory(folder);
            document.SaveContent(Path.Combine(folder, Clean(document.FileName ?? document.Id.ToString())));
        }

        private static string Clean(string name) => new string(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
    }
}
