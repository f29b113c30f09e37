/*
 * Selects a document by its Guid identifier.
 */
using System;

using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public interface IDocumentSelectable
    {
        void SelectDocument(Guid documentId);
    }
}
