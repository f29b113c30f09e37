// TelnoVik.LIT.KELite.Core.Docflows.Adding: the job that queues the loading of the printed forms of an account's sent
// docflows: the core of each docflow's kind says which jobs load them.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Docflows.Adding
{
    public class AddLoadPrintedFormJobsJob : Job
    {
        public AddLoadPrintedFormJobsJob(IAccount account) : base(account ?? throw new ArgumentNullException(nameof(account)), false)
        {
        }

        public override string Text() => $"Получение печатных форм документооборотов пользователя \"{Account.Title}\"";

        /// <summary>The number of jobs queued.</summary>
        protected override object ExecuteInternal(IJobExecutionContext context)
        {
            IDC[] sent;
            using (var sessionContainer = context.Get<ISessionContainerFactory>().GetSessionContainer())
                sent = sessionContainer.Get<INHibernateService>().GetAll<DC>()
                                       .Where(dc => dc.SendTime.HasValue && dc.Organization?.Account?.Id == Account.Id)
                                       .Cast<IDC>().ToArray();
            var cores = context.Get<IDCCore[]>().OfType<DCCoreBase>().ToDictionary(core => core.DCType);
            var queued = sent.Where(dc => cores.ContainsKey(dc.DCType)).Sum(dc => cores[dc.DCType].CreateRequestPrintedFormJobs(dc).Count());
            context.WriteLog($"Поставлено в очередь заданий получения печатных форм: {queued}");
            return queued;
        }
    }
}
