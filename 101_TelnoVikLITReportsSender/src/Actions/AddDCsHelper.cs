/*
 * Serves as the base for helpers that add files as documents: each subclass implements Add, using
 * the form, core and left-panel switcher captured once in the constructor.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal abstract class AddDCsHelper
    {
        /// <summary>
        /// Callers get the default, false, unless they pass true to opt out.
        /// </summary>
        public abstract void Add(string[] fileNames, bool dontSelectAfterAdding = false);

        protected AddDCsHelper(Form mainForm, ReportSenderCore reportSenderCore, LeftPanelPagesSwitcher leftPanelPagesSwitcher)
        {
            MainForm = mainForm;
            ReportSenderCore = reportSenderCore;
            LeftPanelPagesSwitcher = leftPanelPagesSwitcher;
        }

        protected Form MainForm { get; private set; }
        protected ReportSenderCore ReportSenderCore { get; private set; }
        protected LeftPanelPagesSwitcher LeftPanelPagesSwitcher { get; private set; }
    }
}
