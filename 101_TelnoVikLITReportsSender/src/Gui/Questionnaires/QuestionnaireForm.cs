using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.ReportsSender.Gui.Questionnaires.Metrics;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Gui.Questionnaires
{
    /// <summary>
    /// The question whether the user would recommend the program, asked once the window of the jobs closes after
    /// reports were sent: its answer is the survey on the help site. Asked again half a year later at the soonest.
    /// </summary>
    public class QuestionnaireForm : FixedDialogForm, IQuestionnaireForm
    {
        public static readonly TimeSpan AskedAgainAfter = TimeSpan.FromDays(182);

        public QuestionnaireForm([NotNull] IReportsSenderSettingsProvider settingsProvider, [NotNull] IQuestionnaireFormMetricsSender metricsSender,
                                 [NotNull] IBrowser browser)
            : base("Ваше мнение", new Size(420, 130))
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            var questionLabel = new Label
                {
                    Dock = DockStyle.Fill,
                    Padding = new Padding(10),
                    Text = "Порекомендовали бы вы программу коллегам? Ответьте на несколько вопросов: это займет пару минут и поможет нам сделать ее удобнее."
                };
            var laterButton = new Button {Text = "Не сейчас", AutoSize = true};
            var answerButton = new Button {Text = "Ответить", AutoSize = true};
            laterButton.Click += (sender, args) => Answer(MetricsConstant.Event.Label.QuestionnaireLaterButton);
            answerButton.Click += (sender, args) =>
                {
                    Answer(MetricsConstant.Event.Label.QuestionnaireAnswerButton);
                    this.ShowHelpTopic(HelpTopics.WWW_Questionnaire, this.browser);
                };
            Controls.Add(questionLabel);
            Controls.Add(CreateButtonsRow(laterButton, answerButton));
            AcceptButton = answerButton;
            CancelButton = laterButton;
        }

        /// <summary>Asks over the window given, unless it is asked already; the next time it may be asked moves on.</summary>
        public void TryToShow(Control owner, MetricsConstant.Event.Label invocationScenarioLabel)
        {
            if (Visible)
                return;
            settingsProvider.Settings.QuestionnaireSettings.Questionnaire2022NextShowTime = DateTime.Now + AskedAgainAfter;
            settingsProvider.Save();
            metricsSender.SubmitShowEvent(invocationScenarioLabel);
            if (owner != null && !owner.IsDisposed)
                Show(owner.FindForm());
            else
                Show();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The window is kept for the next time it is asked.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void Answer(MetricsConstant.Event.Label buttonLabel)
        {
            metricsSender.SubmitClickOnTheButtonEvent(buttonLabel);
            Hide();
        }

        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly IQuestionnaireFormMetricsSender metricsSender;
        private readonly IBrowser browser;
    }

    /// <summary>The one question window of the program, made when it is first asked.</summary>
    public class QuestionnaireFormSingleton : IQuestionnaireFormSingleton
    {
        public QuestionnaireFormSingleton([NotNull] Func<QuestionnaireForm> createForm)
        {
            this.createForm = createForm ?? throw new ArgumentNullException(nameof(createForm));
        }

        public IQuestionnaireForm Instance
        {
            get
            {
                if (form == null || form.IsDisposed)
                    form = createForm();
                return form;
            }
        }

        private readonly Func<QuestionnaireForm> createForm;
        private QuestionnaireForm form;
    }

    /// <summary>
    /// The question is asked when the window of the jobs closes with all its jobs done, among them a report the user
    /// sent, and its time has come (the first time at once).
    /// </summary>
    public class QuestionnaireFormDisplayDetector : IQuestionnaireFormDisplayDetector
    {
        public QuestionnaireFormDisplayDetector([NotNull] IReportsSenderSettingsProvider settingsProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public bool NeedToShow(JobFormActionType actionType, IEnumerable<IJob> jobs)
        {
            if (jobs == null) throw new ArgumentNullException(nameof(jobs));
            return actionType == JobFormActionType.AllTasksFinished &&
                   jobs.Any(job => job is SendDCJob && !job.IsAutomatic && job.State == JobState.ExecutedOK) &&
                   DateTime.Now >= settingsProvider.Settings.QuestionnaireSettings.Questionnaire2022NextShowTime;
        }

        private readonly IReportsSenderSettingsProvider settingsProvider;
    }
}
