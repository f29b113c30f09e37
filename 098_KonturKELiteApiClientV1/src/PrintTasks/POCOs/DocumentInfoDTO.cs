/*
 * Abstract base for printable documents: where the document lies and how to print it. Subclasses
 * add document-specific fields.
 */
using System;

using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    public abstract class DocumentInfoDTO
    {
        [NotNull]
        public Uri DocumentToPrintUri { get; set; }

        [NotNull]
        public PrintOptionsDTO Options { get; set; }
    }
}
