/*
 * One document in a check: its id, its document type, the URI of its content and an optional file
 * name.
 */
using System;
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.CheckTasks.POCOs
{
    public class CheckDocumentDTO
    {
        public Guid Id { get; set; }
        public DocumentType DocumentType { get; set; }

        [NotNull]
        public Uri ContentUri { get; set; }

        [CanBeNull]
        public string Filename { get; set; }
    }
}
