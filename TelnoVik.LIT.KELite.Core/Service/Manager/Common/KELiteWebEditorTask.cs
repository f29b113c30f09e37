// TelnoVik.LIT.KELite.Core.Service.Manager.Common: what the managers of several kinds keep: the reports handed to the
// KELite web editor (table KELiteWebEditorTasks), whose edited documents come back into their docflow.
using System;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Service.Manager.Common
{
    public class KELiteWebEditorTask
    {
        protected KELiteWebEditorTask()
        {
        }

        public KELiteWebEditorTask(Guid eventId, Guid dcId, Guid documentInEditorId)
        {
            Id = Guid.NewGuid();
            EventId = eventId;
            DCId = dcId;
            DocumentInEditorId = documentInEditorId;
            CreateTime = DateTime.UtcNow;
        }

        public virtual Guid Id { get; protected set; }
        /// <summary>The metric event id of the export that made the task.</summary>
        public virtual Guid EventId { get; protected set; }
        public virtual Guid DCId { get; protected set; }
        /// <summary>The editor's id of the document.</summary>
        public virtual Guid DocumentInEditorId { get; protected set; }
        public virtual DateTime CreateTime { get; protected set; }
    }

    public class KELiteWebEditorTaskMapping : ClassMapping<KELiteWebEditorTask>
    {
        public KELiteWebEditorTaskMapping()
        {
            Table("KELiteWebEditorTasks");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.EventId, m => m.NotNullable(true));
            Property(x => x.DCId, m => m.NotNullable(true));
            Property(x => x.DocumentInEditorId, m => m.NotNullable(true));
            Property(x => x.CreateTime, m => m.NotNullable(true));
        }
    }
}
