// TelnoVik.LIT.KELite.Core.Settings: where a document's content is and whether it is small enough to be shown in the
// program (a larger one is saved to a file and opened there; the limit is FileStorageSettings/MaxDisplayableSize).
using System;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Settings
{
    public interface IDocumentContentPropertiesDetector
    {
        /// <summary>Whether the database holds the content (the core keeps the contents it has received there).</summary>
        bool HasBlobLocation(IDocumentContent content);

        bool HasDisplayableSize(IDocumentContent content);
    }

    public class DocumentContentPropertiesDetector : IDocumentContentPropertiesDetector
    {
        private readonly IKELiteCoreSettings settings;

        public DocumentContentPropertiesDetector(IKELiteCoreSettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public bool HasBlobLocation(IDocumentContent content) => content != null && content.IsAvailable;

        public bool HasDisplayableSize(IDocumentContent content) =>
            HasBlobLocation(content) && content.GetData().LongLength <= settings.FileStorageSettings.MaxDisplayableSize;
    }
}
