/*
 * Reloads the active item list from the database, using the presentation factory given at
 * construction.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class UpdateDCsAction : MainFormAction
    {
        #region .ctor

        public UpdateDCsAction(ReportSenderCore reportSenderCore, IDCPresentationFactory presentationFactory, ISessionContainerFactory sessionContainerFactory, IEmbargoDetector embargoDetector)
            : base("Обновить список", "Обновить список", "Обновление списка путем перезагрузки их из базы", false, embargoDetector)
        {
            this.reportSenderCore = reportSenderCore;
            this.presentationFactory = presentationFactory;
            this.sessionContainerFactory = sessionContainerFactory;
        }

        #endregion

        #region Overrides of DCMainFormActionBase

        protected override void ExecuteInternal()
        {
            // A session container is created for each run and disposed when the reload ends. The
            // NHibernate service is taken from that container, so it is used only inside this
            // using block.
            using (var container = sessionContainerFactory.GetSessionContainer())
            {
                var nhibernateService = container.Get<INHibernateService>();
                reportSenderCore.ReloadActiveDCs(nhibernateService, presentationFactory, null);
            }
        }

        #endregion

        #region Fields

        private readonly ReportSenderCore reportSenderCore;
        private readonly IDCPresentationFactory presentationFactory;
        private readonly ISessionContainerFactory sessionContainerFactory;

        #endregion
    }
}
