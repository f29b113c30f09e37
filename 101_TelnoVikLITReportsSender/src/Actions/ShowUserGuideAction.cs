/*
 * Opens the user guide: a help URL from local settings is opened in the given browser, and
 * otherwise the default help topic is shown.
 */
using System;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.KELite.Tools.LocalInformation;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class ShowUserGuideAction : MainFormAction
    {
        #region Constructors

        public ShowUserGuideAction(IEmbargoDetector embargoDetector, [NotNull] IBrowser browser)
            : base("Руководство пользователя", "Показать руководство пользователя", false, embargoDetector)
        {
            this.browser = browser ?? throw new ArgumentNullException("browser");
        }

        #endregion

        protected override void ExecuteInternal()
        {
            try
            {
                // Settings are read anew on each run. Any exception from reading them or from
                // opening help is caught and discarded, so the action ends without a message.
                var localInformation = new LocalInformationProvider().Settings;
                if (!string.IsNullOrEmpty(localInformation.HelpUrl))
                {
                    browser.TryOpen(localInformation.HelpUrl);
                }
                else
                {
                    HelpExtensions.ShowHelpTopic(null, null, browser);
                }
            }
            catch { }
        }

        private readonly IBrowser browser;
    }
}
