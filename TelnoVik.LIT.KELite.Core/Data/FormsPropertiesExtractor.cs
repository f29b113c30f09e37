// TelnoVik.LIT.KELite.Core.Data: what the program's classification says of a form: the form a formalized attachment
// belongs to (a document of a submission that is another report's attachment).
using System;
using System.Linq;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;

namespace TelnoVik.LIT.KELite.Core.Data
{
    public interface IFormsPropertiesExtractor
    {
        /// <summary>The form whose attachment the form of the version is; null when it is none's (or the version is unknown).</summary>
        Form FindAttachmentForProperty(string gfv);
    }

    public class FormsPropertiesExtractor : IFormsPropertiesExtractor
    {
        private readonly IClassificationProvider classificationProvider;

        public FormsPropertiesExtractor(IClassificationProvider classificationProvider)
        {
            this.classificationProvider = classificationProvider ?? throw new ArgumentNullException(nameof(classificationProvider));
        }

        public Form FindAttachmentForProperty(string gfv)
        {
            if (!int.TryParse(gfv, out var id))
                return null;
            return classificationProvider.Snapshot.Classification.Forms.Values
                                         .FirstOrDefault(form => form.Attachments != null && form.Attachments.Any(attachment => attachment.Id == id));
        }
    }
}
