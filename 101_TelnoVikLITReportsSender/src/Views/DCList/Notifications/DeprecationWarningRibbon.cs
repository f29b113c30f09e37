using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Tools;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Images;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications
{
    /// <summary>
    /// The strip over the main window that tells that the program's support is ending (a warning) or that the service no
    /// longer takes its requests (an error), with the button that opens the page about moving to the web version.
    /// </summary>
    public class DeprecationWarningRibbon : UserControl
    {
        public const string LandingUrl = "https://lite-closes.example/";

        public DeprecationWarningRibbon([NotNull] IBrowser browser, [NotNull] IDeprecationWarningAvailability deprecationWarningAvailability,
                                        [NotNull] INotificationUserControlMetricsSender metricsSender)
        {
            if (browser == null) throw new ArgumentNullException(nameof(browser));
            if (deprecationWarningAvailability == null) throw new ArgumentNullException(nameof(deprecationWarningAvailability));
            if (metricsSender == null) throw new ArgumentNullException(nameof(metricsSender));
            IsError = deprecationWarningAvailability.IsError();
            BackColor = IsError ? Color.FromArgb(248, 215, 218) : Color.FromArgb(255, 243, 205);
            var textLabel = new Label
                {
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Padding = new Padding(8, 0, 8, 0),
                    Text = IsError
                               ? "Сервис больше не принимает запросы этой программы: отправлять и получать документы в ней нельзя. Работайте в веб-версии."
                               : "Поддержка этой программы скоро прекратится. Перейдите в веб-версию, чтобы продолжить отправку отчетности."
                };
            var button = new PictureBox {Dock = DockStyle.Right, Image = NotificationImageAccessor.GoToLiteClosesLandingButton, SizeMode = PictureBoxSizeMode.CenterImage, Width = 160, Cursor = Cursors.Hand};
            button.MouseEnter += (sender, args) => button.Image = NotificationImageAccessor.GoToLiteClosesLandingButtonGrayed;
            button.MouseLeave += (sender, args) => button.Image = NotificationImageAccessor.GoToLiteClosesLandingButton;
            button.Click += (sender, args) =>
                {
                    metricsSender.SubmitClickOnTheLinkEvent(Event.Label.DeprecationWarningRibbon);
                    browser.TryOpen(LandingUrl);
                };
            Controls.Add(textLabel);
            Controls.Add(button);
            Height = 40;
            metricsSender.SubmitShowEvent(Event.Label.DeprecationWarningRibbon);
        }

        /// <summary>The service no longer takes the program's requests (else it is the warning that support ends).</summary>
        public bool IsError { get; }
    }
}
