/*
 * Shows the job list form on the tab chosen at construction.
 */
using System;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Jobs;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class ShowJobBackgroundWorkerFormAction : MainFormAction
    {
        #region Constructors

        public ShowJobBackgroundWorkerFormAction([NotNull] JobBackgroundWorkerForm jobForm, JobFormTab jobFormTab, IEmbargoDetector embargoDetector)
            : base("Показать список задач", "Отображение списка задач", false, embargoDetector)
        {
            // A null form is rejected when the action is built, so the failure shows at
            // construction rather than on the first execution.
            if (jobForm == null)
            {
                throw new ArgumentNullException("jobForm");
            }
            this.jobForm = jobForm;
            this.jobFormTab = jobFormTab;
        }

        #endregion

        protected override void ExecuteInternal()
        {
            jobForm.Show(jobFormTab);
        }

        [NotNull] private readonly JobBackgroundWorkerForm jobForm;
        private readonly JobFormTab jobFormTab;
    }
}
