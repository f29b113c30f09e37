// TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow.JobCreation: the jobs that receive the docflows the user
// chose from a docflows list.
using System;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow.JobCreation
{
    public interface IRequestKELiteDocflowJobFactory
    {
        /// <summary>The job that receives the docflow for the account; its metric events carry the list request's id.</summary>
        IJob CreateJob(IAccount account, KELiteDocflow docflow, Guid metricsEventId);
    }

    public class RequestKELiteDocflowJobFactory : IRequestKELiteDocflowJobFactory
    {
        public IJob CreateJob(IAccount account, KELiteDocflow docflow, Guid metricsEventId) => new RequestKELiteDocflowJob(account, docflow, metricsEventId);
    }
}
