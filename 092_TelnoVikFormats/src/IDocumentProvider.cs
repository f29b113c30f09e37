using System.Collections.Generic;
using Kontur.FormsClassification;

namespace TelnoVik.Formats
{
    /// <summary>
    /// Builds a document from the properties collected from a report of the form version gfv.
    /// </summary>
    public interface IDocumentProvider
    {
        IDocument TryGetDocument(IEnumerable<PropEntry> properties, int gfv, Form form);
    }
}
