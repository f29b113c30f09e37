/*
 * Decides which documents of a document circulation are shown and in what order. A
 * DocumentOrderedList is a sequence of DocumentMatchGroup entries, and each group holds
 * DocumentMatch rules built from document types plus an optional comparer.
 * DocumentMatchGroup.FindDocuments collects the documents its rules match and merges in extra
 * documents. It then sorts them so that each document whose parent is also present comes right
 * after that parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public class DocumentMatchGroup : List<DocumentMatch>, IDocumentMatch
    {
        /// <summary>
        /// Optional; when null, FindDocuments orders by CreateTime alone, otherwise CreateTime only
        /// breaks ties the comparer leaves.
        /// </summary>
        private readonly IComparer<IDocument> comparer;
        
        public DocumentMatchGroup(IEnumerable<DocumentMatch> matches, IComparer<IDocument> comparer = null)
            : base(matches)
        {
            this.comparer = comparer;
        }

        public IList<IDocument> FindDocuments(IDocument[] documents, IDocument[] documentsAdditional, DocumentDisplayRegion documentDisplayRegion = DocumentDisplayRegion.Anywhere)
        {
            // Documents are gathered rule by rule in the group's order; each rule receives null
            // for the additional list, which is merged once below instead.
            var orderedDocuments = this.SelectMany(match => match.FindDocuments(documents, null, documentDisplayRegion)).ToList();
            // Union also drops duplicates, whether two rules matched the same document or it
            // appears in both lists, using the documents' default equality.
            if (documentsAdditional != null)
                orderedDocuments = orderedDocuments.Union(documentsAdditional).ToList();
            var documentsSortedByCreateTime = comparer != null
                ? orderedDocuments.OrderBy(doc => doc, comparer).ThenBy(doc => doc.CreateTime).ToList()
                : orderedDocuments.OrderBy(doc => doc.CreateTime).ToList();
            var documentsToReturn = new List<IDocument>();
            // Roots are emitted in sorted order, each followed by its children in sorted order. A
            // child whose parent is in the list is skipped at its own position because the parent
            // already added it. Example: child B created at 9:00 sorts before its parent A created
            // at 10:00, so B is skipped, then A yields A, B.
            foreach (var document in documentsSortedByCreateTime)
            {
                if (document.ParentDocument == null)
                {
                    documentsToReturn.Add(document);
                    var documentId = document.Id;
                    var childDocuments = documentsSortedByCreateTime.Where(doc => doc.ParentDocument != null && doc.ParentDocument.Id == documentId);
                    documentsToReturn.AddRange(childDocuments);
                }
                else if (documentsSortedByCreateTime.FindIndex(doc => doc.Id == document.ParentDocument.Id) < 0)
                    documentsToReturn.Add(document);
            }
            return documentsToReturn;
        }
    }

    public class DocumentOrderedList : List<DocumentMatchGroup>
    {
        /// <summary>
        /// Adds a group for a single type, with no comparer.
        /// </summary>
        public void AddDocument<TDocument>(DocumentDisplayRegion documentDisplayRegion = DocumentDisplayRegion.Anywhere)
            where TDocument : IDocument
        {
            AddDocumentsGroup(documentDisplayRegion, typeof(TDocument));
        }

        public void AddDocumentsGroup(DocumentDisplayRegion documentDisplayRegion, params Type[] types)
        {
            AddDocumentsGroup(
                types
                    .Select(type => new DocumentMatch(type, null, documentDisplayRegion))
                    .ToArray());
        }

        /// <summary>
        /// Unlike the overload taking a region, this one always uses
        /// DocumentDisplayRegion.Anywhere.
        /// </summary>
        public void AddDocumentsGroup(params Type[] types)
        {
            AddDocumentsGroup(
                types
                    .Select(type => new DocumentMatch(type, null, DocumentDisplayRegion.Anywhere))
                    .ToArray());
        }

        public void AddDocumentsGroup(params DocumentMatch[] matches)
        {
            Add(new DocumentMatchGroup(matches, null));
        }

        public void AddDocumentsGroup(IComparer<IDocument> comparer, params Type[] types)
        {
            Add(new DocumentMatchGroup(types.Select(type => new DocumentMatch(type, null, DocumentDisplayRegion.Anywhere)), comparer));
        }

        public void AddDocumentsGroup(IComparer<IDocument> comparer, params DocumentMatch[] matches)
        {
            Add(new DocumentMatchGroup(matches, comparer));
        }
    }
}
