/*
 * Routes a finished job's result by its runtime type. A list of docflows goes to the docflows-list
 * processor, and a PackageInfoList is only logged as an error. Any other result, null included, is
 * ignored.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.RequestLog;
using TelnoVik.LIT.ReportsSender.Jobs.DocflowsList;

#endregion

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public class JobResultProcessor : IJobResultProcessor
    {
        private static readonly ILog log = LogManager.GetLogger("Core");

        public JobResultProcessor([NotNull] IRequestDocflowsListJobResultProcessor requestDocflowsListJobResultProcessor)
        {
            // Null is rejected here, so Process never has to check the processor.
            this.requestDocflowsListJobResultProcessor = requestDocflowsListJobResultProcessor ?? throw new ArgumentNullException("requestDocflowsListJobResultProcessor");
        }


        public void Process(IJob job, object result)
        {
            switch (result)
            {
                case PackageInfoList infoList:
                    /* Совместимость со старыми версиями: могли вернуться данные для DC Old, но теперь DC Old больше нет */
                    log.Error($"Used DC News for dcType '{infoList.Groups.FirstOrDefault()?.PackageInfos.FirstOrDefault()?.DCType}'");
                    break;
                case IList<KELiteDocflow> docflowList:
                    requestDocflowsListJobResultProcessor.Process(job, docflowList);
                    break;
            }
        }

        private readonly IRequestDocflowsListJobResultProcessor requestDocflowsListJobResultProcessor;
    }
}
