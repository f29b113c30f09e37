using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>
    /// The root of the persisted documents (table Documents, one table for every kind; the column DocumentType holds
    /// the class name). A document's content is kept in the database; a document that has not come yet has none.
    /// </summary>
    public class Document : IDocument
    {
        public static readonly Field IdField = new Field(typeof(Document), nameof(Id), typeof(Guid));
        public static readonly Field FileNameField = new Field(typeof(Document), nameof(FileName), typeof(string));
        public static readonly Field FormNameField = new Field(typeof(Document), nameof(FormName), typeof(string));
        public static readonly Field CreateTimeField = new Field(typeof(Document), nameof(CreateTime), typeof(DateTime));

        private string description;

        public Document()
        {
            Id = Guid.NewGuid();
            CreateTime = DateTime.UtcNow;
            IsVisible = true;
            IsExportable = true;
            SignatureList = new List<Signature>();
        }

        public virtual Guid Id { get; protected internal set; }
        public virtual DC DC { get; set; }
        public virtual Document ParentDocument { get; set; }
        public virtual string FileName { get; set; }
        /// <summary>What the documents' tree calls the document: its kind's name (UserType) unless another is given.</summary>
        public virtual string Description { get => description ?? UserType; set => description = value; }
        public virtual string UserType { get; set; }
        /// <summary>The form (report kind) the document is of, as its format names it.</summary>
        public virtual string FormName { get; set; }
        public virtual DateTime CreateTime { get; set; }
        public virtual ContentType ContentType { get; set; }
        public virtual bool IsInitial { get; set; }
        public virtual bool IsVisible { get; set; }
        public virtual bool IsExportable { get; set; }
        public virtual bool IsPrintable => IsVisible && HasContent();
        public virtual byte[] Content { get; set; }
        public virtual IList<Signature> SignatureList { get; protected set; }

        IDC IDocument.DC => DC;
        IDocument IDocument.ParentDocument => ParentDocument;
        public virtual IList<ISignature> Signatures => SignatureList.Cast<ISignature>().ToList();

        public virtual void AddSignature(Signature signature)
        {
            if (signature == null) throw new ArgumentNullException(nameof(signature));
            signature.Document = this;
            SignatureList.Add(signature);
        }

        public virtual bool HasContent() => Content != null;

        /// <summary>The content; throws while it is not downloaded.</summary>
        public virtual byte[] GetContent() =>
            Content ?? throw new InvalidOperationException($"Содержимое документа {FileName ?? Id.ToString()} не получено");

        public virtual IDocumentContent GetDocumentContent() => new DocumentContent(this);

        /// <summary>Writes the content to the file, its folder made when missing (an export's folders are named, not made).</summary>
        public virtual void SaveContent(string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            File.WriteAllBytes(fileName, GetContent());
        }

        public override string ToString() => GetType().Name + " " + (FileName ?? Id.ToString());

        private class DocumentContent : IDocumentContent
        {
            private readonly Document document;

            public DocumentContent(Document document)
            {
                this.document = document;
            }

            public bool IsAvailable => document.HasContent();
            public byte[] GetData() => document.GetContent();
        }
    }

    /// <summary>
    /// The result of checking a report (or a bunch of it, its ParentDocument): how many errors and warnings the check
    /// found; null counts when the check's protocol came without them.
    /// </summary>
    public class CheckDocument : Document, DocumentCirculations.Fss.ICheckDocument
    {
        public virtual int? Errors { get; set; }
        public virtual int? Warnings { get; set; }

        public virtual bool IsOK() => Errors == 0 && Warnings == 0;
    }
}
