/*
 * Lets the user edit the operator settings in a modal form and applies the result to the shared
 * operator settings provider. The form works on a clone. Its values are copied field by field into
 * the live settings and saved, unless the settings were default both before and after. When the
 * change affects which circulations are shown, the active circulations are reloaded after the form
 * closes. The reload uses a new session and a filter built from the settings just saved.
 */
using System;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Operators;
using TelnoVik.LIT.ReportsSender.Presentation;
using KEContainer = TelnoVik.LIT.KELite.Core.KEContainer;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>
    /// Action для показа окна выбора операторов
    /// </summary>
    public class ShowSelectOperatorFormAction : DialogMainFormAction
    {
        public ShowSelectOperatorFormAction(System.Windows.Forms.Form parentForm,
                                            ReportSenderCore reportSenderCore,
                                            IDCPresentationFactory presentationFactory,
                                            ISessionContainerFactory sessionContainerFactory,
                                            IEmbargoDetector embargoDetector)
            : base(parentForm, "Операторы", "Операторы", embargoDetector)
        {
            this.reportSenderCore = reportSenderCore;
            this.presentationFactory = presentationFactory;
            this.sessionContainerFactory = sessionContainerFactory;
        }
        
        protected override void ExecuteInternal()
        {
            var dcsReloadRequired = false;
            var operatorsSettingsProvider = KEContainer.Instance.Get<IOperatorsSettingsProvider>();
            // The clone leaves the live settings untouched while the form is open; the cast
            // requires Settings to be an OperatorsSettings.
            using(var operatorsSelectForm = new SelectOperatorForm((OperatorsSettings)operatorsSettingsProvider.Settings.Clone()))
            {
                // This is captured before the dialog opens, so the check below sees the original
                // state.
                var apply = AreSettingsDefault(operatorsSettingsProvider.Settings);
                operatorsSelectForm.ShowDialog(ParentForm);
                var operatorsSettings = operatorsSelectForm.OperatorsSettings;
                // Example: with no current operator and an empty list both before and after, the
                // method returns without Save or reload. The dialog result is not consulted, so
                // the form's settings are read either way.
                if(apply && AreSettingsDefault(operatorsSettings))
                    return;
                
                // This must run before the assignments below, because they overwrite the old
                // values it compares against.
                dcsReloadRequired = IsDCsReloadRequired(operatorsSettingsProvider.Settings, operatorsSettings);
                operatorsSettingsProvider.Settings.CurrentOperator = operatorsSettings.CurrentOperator;
                operatorsSettingsProvider.Settings.Operators = operatorsSettings.Operators;
                operatorsSettingsProvider.Settings.ShowDCsOnlyFromCurrentOperator = operatorsSettings.ShowDCsOnlyFromCurrentOperator;
                operatorsSettingsProvider.Save();
            }
            // The reload runs after the using block, when the form has already been disposed.
            if(dcsReloadRequired)
                ReloadActiveDCs(operatorsSettingsProvider);
        }

        private void ReloadActiveDCs(IOperatorsSettingsProvider operatorsSettingsProvider)
        {
            var filterFactory = new DCDataProviderFilterFactory(operatorsSettingsProvider);
            // The session container is disposed once the reload returns.
            using(var sessionContainer = sessionContainerFactory.GetSessionContainer())
            {
                var nhService = sessionContainer.Get<INHibernateService>();
                reportSenderCore.ReloadActiveDCs(nhService, presentationFactory, filterFactory);
            }
        }

        private bool AreSettingsDefault(IOperatorsSettings settings)
        {
            // Null, or no current operator together with a null or empty operator list, counts as
            // default. A list with entries is not default even when there is no current operator.
            return settings == null || (string.IsNullOrEmpty(settings.CurrentOperator) && (settings.Operators == null || settings.Operators.Count == 0));
        }

        private bool IsDCsReloadRequired(IOperatorsSettings oldSettings, IOperatorsSettings newSettings)
        {
            // Example: the only-current-operator flag goes from false to true, or stays true while
            // the current operator changes, and either case needs a reload. A change of operator
            // while the flag is false needs none.
            return oldSettings.ShowDCsOnlyFromCurrentOperator != newSettings.ShowDCsOnlyFromCurrentOperator ||
                   (newSettings.ShowDCsOnlyFromCurrentOperator && oldSettings.CurrentOperator != newSettings.CurrentOperator);
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly IDCPresentationFactory presentationFactory;
        private readonly ISessionContainerFactory sessionContainerFactory;
    }
}
