using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations
{
    /// <summary>What a document's content is, and so how it is shown, printed and saved.</summary>
    public enum ContentType
    {
        /// <summary>No content to show.</summary>
        Empty = 0,
        /// <summary>Text in Windows-1251.</summary>
        Text = 1,
        /// <summary>Text in UTF-8.</summary>
        TextUtf8 = 2,
        PlainText = TextUtf8,
        /// <summary>A format-check (FLK) protocol, text in CP866.</summary>
        Flk = 3,
        /// <summary>The format-check protocol of an archived docflow, to be read before it is shown.</summary>
        ArchiveDcFlk = 4,
        Html = 5,
        PDF = 6,
        /// <summary>A formalized document of a standard format (XML).</summary>
        Standard = 7
    }

    public static class ContentTypeExtensions
    {
        private static readonly Dictionary<ContentType, string> extensions = new Dictionary<ContentType, string>
            {
                {ContentType.Empty, ""},
                {ContentType.Text, "txt"},
                {ContentType.TextUtf8, "txt"},
                {ContentType.Flk, "txt"},
                {ContentType.ArchiveDcFlk, "txt"},
                {ContentType.Html, "html"},
                {ContentType.PDF, "pdf"},
                {ContentType.Standard, "xml"}
            };

        /// <summary>The file extension (without its dot, as the file names' owners add it) for content of this type; empty for no content.</summary>
        public static string FindExtension(this ContentType contentType) =>
            extensions.TryGetValue(contentType, out var extension) ? extension : "";

        /// <summary>True for content the program's viewer shows: text of any encoding, HTML and protocols.</summary>
        public static bool CanDisplay(this ContentType contentType) =>
            contentType != ContentType.Empty && contentType != ContentType.PDF && contentType != ContentType.Standard;
    }

    /// <summary>The name the receiving metrics use for <see cref="ContentTypeExtensions.FindExtension"/>.</summary>
    public static class ContentTypeConverter
    {
        public static string FindExtension(ContentType contentType) => contentType.FindExtension();
    }

    /// <summary>Where a document is shown in the views of its docflow.</summary>
    public enum DocumentDisplayRegion
    {
        /// <summary>In every view.</summary>
        Anywhere = 0,
        All = Anywhere,
        /// <summary>In the docflow's content view (the default place of a document).</summary>
        Content = 1,
        Default = Content,
        /// <summary>In the list of documents meant for the user.</summary>
        ForUser = 2,
        /// <summary>In the view of a letter.</summary>
        Letter = 3,
        /// <summary>In every view, once the document's content has been downloaded.</summary>
        OnlyDownloaded = 4
    }

    /// <summary>Where a docflow's printed form is.</summary>
    public enum PrintFormStatus
    {
        /// <summary>Not requested.</summary>
        None,
        /// <summary>Requested and not yet made.</summary>
        Pending,
        /// <summary>Made by the server, not yet downloaded.</summary>
        Ready,
        /// <summary>Downloaded.</summary>
        Received,
        /// <summary>The server could not make it: the protocol was empty.</summary>
        PendingErrorEmptyProtocol,
        /// <summary>The server could not make it: the docflow's documents were not linked.</summary>
        PendingErrorEmptyRelations,
        /// <summary>The server failed for now; asked again later.</summary>
        PendingErrorTemporary,
        /// <summary>The server failed for an unknown reason.</summary>
        PendingErrorUnknown
    }

    /// <summary>Finds, among a docflow's documents, those that a view shows together.</summary>
    public interface IDocumentMatch
    {
        IList<IDocument> FindDocuments(IDocument[] documents, IDocument[] documentsAdditional, DocumentDisplayRegion documentDisplayRegion = DocumentDisplayRegion.Anywhere);
    }

    /// <summary>
    /// The documents of one class (its subclasses too) that meet an optional condition, shown in one region of the
    /// docflow's views.
    /// </summary>
    public class DocumentMatch : IDocumentMatch
    {
        public DocumentMatch(Type documentType, Func<IDocument, bool> condition, DocumentDisplayRegion displayRegion)
        {
            DocumentType = documentType ?? throw new ArgumentNullException(nameof(documentType));
            Condition = condition;
            DisplayRegion = displayRegion;
        }

        public static DocumentMatch Create<TDocument>(DocumentDisplayRegion displayRegion = DocumentDisplayRegion.Anywhere)
            where TDocument : IDocument =>
            new DocumentMatch(typeof(TDocument), null, displayRegion);

        public static DocumentMatch Create<TDocument>(Func<TDocument, bool> condition, DocumentDisplayRegion displayRegion = DocumentDisplayRegion.Anywhere)
            where TDocument : IDocument =>
            new DocumentMatch(typeof(TDocument), document => condition((TDocument)document), displayRegion);

        /// <summary>The documents of a class that belong to a document of another class (a printed form of a report).</summary>
        public static DocumentMatch Create<TDocument, TParentDocument>(DocumentDisplayRegion displayRegion = DocumentDisplayRegion.Anywhere)
            where TDocument : IDocument
            where TParentDocument : IDocument =>
            new DocumentMatch(typeof(TDocument), document => document.ParentDocument is TParentDocument, displayRegion);

        public Type DocumentType { get; }
        public Func<IDocument, bool> Condition { get; }
        public DocumentDisplayRegion DisplayRegion { get; }

        /// <summary>
        /// The documents (and the additional ones) of this match's class that meet its condition, when this match is
        /// shown in the asked region; a document shown only once downloaded must have its content.
        /// </summary>
        public IList<IDocument> FindDocuments(IDocument[] documents, IDocument[] documentsAdditional, DocumentDisplayRegion documentDisplayRegion = DocumentDisplayRegion.Anywhere)
        {
            var shownHere = DisplayRegion == DocumentDisplayRegion.Anywhere || DisplayRegion == DocumentDisplayRegion.OnlyDownloaded ||
                            documentDisplayRegion == DocumentDisplayRegion.Anywhere || documentDisplayRegion == DisplayRegion;
            if (!shownHere)
                return new List<IDocument>();
            return (documents ?? new IDocument[0]).Concat(documentsAdditional ?? new IDocument[0])
                                                  .Where(document => document != null && DocumentType.IsInstanceOfType(document))
                                                  .Where(document => Condition == null || Condition(document))
                                                  .Where(document => DisplayRegion != DocumentDisplayRegion.OnlyDownloaded || document.HasContent())
                                                  .Distinct()
                                                  .ToList();
        }
    }
}
