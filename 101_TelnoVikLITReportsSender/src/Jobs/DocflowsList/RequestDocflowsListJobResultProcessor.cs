/*
 * Handles the result of a docflow-list request job by turning the received docflows into
 * individual docflow jobs and queuing them. Process rejects empty lists and jobs of other types.
 * CreateJobs then reads the account from the job and lets the chooser filter the list by the job's
 * request type and parameters. It maps each chosen docflow to a new job carrying the same account
 * and metrics event id. The resulting sequence is handed to the queue editor in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Common.Diagnostics.Metrics;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow.JobCreation;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList
{
    public class RequestDocflowsListJobResultProcessor : IRequestDocflowsListJobResultProcessor
    {
        public RequestDocflowsListJobResultProcessor([NotNull] IKELiteDocflowsChooser docflowsChooser,
                                                     [NotNull] IRequestKELiteDocflowJobFactory jobFactory,
                                                     [NotNull] IJobQueueEditor jobQueueEditor)
        {
            if (docflowsChooser == null)
                throw new ArgumentNullException(nameof(docflowsChooser));
            if (jobFactory == null)
                throw new ArgumentNullException(nameof(jobFactory));
            if (jobQueueEditor == null)
                throw new ArgumentNullException(nameof(jobQueueEditor));

            this.docflowsChooser = docflowsChooser;

            this.jobFactory = jobFactory;
            this.jobQueueEditor = jobQueueEditor;
        }

        /// <summary>
        /// Returns true once jobs have been passed to the queue, even when the chooser selected no
        /// docflows and the sequence is empty; false means nothing was handed to the queue.
        /// </summary>
        public bool Process(IJob job, ICollection<KELiteDocflow> docflowsList)
        {
            if (job == null)
                throw new ArgumentNullException(nameof(job));
            if (docflowsList == null)
                throw new ArgumentNullException(nameof(docflowsList));

            if (docflowsList.Count == 0)
                return false;

            var castedJob = job as RequestDocflowsListJobBase;
            if (castedJob == null)
                return false;
            jobQueueEditor.AddJobs(CreateJobs(castedJob, docflowsList));
            return true;
        }

        /// <summary>
        /// The chooser runs immediately, possibly showing a dialog, but Select is deferred, so the
        /// factory is called only as the queue editor enumerates the sequence.
        /// </summary>
        private IEnumerable<IJob> CreateJobs(RequestDocflowsListJobBase job, ICollection<KELiteDocflow> docflowsList)
        {
            IAccount account = job.GetAccount();
            return docflowsChooser.ChooseDocflows(job.RequestType,
                                                  job.ParametersCollection,
                                                  account,
                                                  docflowsList)
                                  .Select(x => jobFactory.CreateJob(account, x, job.MetricsEventId));
        }

        private readonly IKELiteDocflowsChooser docflowsChooser;
        private readonly IRequestKELiteDocflowJobFactory jobFactory;

        private readonly IJobQueueEditor jobQueueEditor;
    }
}
