// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations: the printed form of a sent report, asked for from the reporting
// service and kept beside the report it is of.
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations
{
    /// <summary>
    /// The printed form of a report (its ParentDocument): where it is (asked for, made, downloaded, failed) and, once
    /// downloaded, its content.
    /// </summary>
    public class PrintedFormDocument : Document
    {
        public PrintedFormDocument()
        {
            Status = PrintFormStatus.Pending;
            UserType = "Печатная форма";
            ContentType = ContentType.PDF;
        }

        public virtual PrintFormStatus Status { get; set; }

        /// <summary>Downloaded: the content is kept and the form can be shown and printed.</summary>
        public virtual void Receive(byte[] content)
        {
            Content = content;
            Status = PrintFormStatus.Received;
        }
    }

    public class PrintedFormDocumentMapping : SubclassMapping<PrintedFormDocument>
    {
        public PrintedFormDocumentMapping()
        {
            DiscriminatorValue(nameof(PrintedFormDocument));
            Property(x => x.Status);
        }
    }
}
