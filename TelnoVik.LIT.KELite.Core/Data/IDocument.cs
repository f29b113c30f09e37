using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A document of a docflow: a report, a receipt, a protocol, an attachment.</summary>
    public interface IDocument
    {
        Guid Id { get; }
        IDC DC { get; }
        /// <summary>The document that this one answers or belongs to; null for a document of its own.</summary>
        IDocument ParentDocument { get; }
        string FileName { get; }
        /// <summary>What it is, in the words of the screens.</summary>
        string Description { get; }
        /// <summary>The kind of document as the user knows it ("Квитанция о приеме", ...).</summary>
        string UserType { get; }
        DateTime CreateTime { get; }
        ContentType ContentType { get; }
        /// <summary>True for a document the user added (the report itself); false for one that came back.</summary>
        bool IsInitial { get; }
        bool IsVisible { get; }
        bool IsExportable { get; }
        /// <summary>It can be offered for printing: it is shown and its content is here (how it prints is its view's).</summary>
        bool IsPrintable { get; }
        IList<ISignature> Signatures { get; }

        bool HasContent();
        byte[] GetContent();
        IDocumentContent GetDocumentContent();
        /// <summary>Writes the content to the file.</summary>
        void SaveContent(string fileName);
    }

    /// <summary>A document's content, read when it is asked for.</summary>
    public interface IDocumentContent
    {
        /// <summary>False while the content is not downloaded.</summary>
        bool IsAvailable { get; }
        byte[] GetData();
    }
}
