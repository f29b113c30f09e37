/*
 * Builds a notice strip telling the user that the program no longer exchanges one kind of docflow,
 * with ready-made variants for SFR, FSS and letters. The base constructor lays out a picture, the
 * text, an optional button and a close cross in a single row. Button clicks are reported to the
 * metrics sender under the notice's own label, and the cross calls the base HideNotification. Each
 * notice allows only its one docflow kind, and the container checks that kind when deciding
 * whether to show it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images.Accessors;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Images;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications
{
    /// <summary>
    /// A notice over the list of one kind of docflow that the program no longer exchanges it: its picture, its text,
    /// a button when there is somewhere to go instead, and a cross that hides it for good.
    /// </summary>
    public class RemovalNotificationUserControl : NotificationUserControlBase
    {
        protected RemovalNotificationUserControl([NotNull] INotificationUserControlMetricsSender metricsSender, Event.Label notificationNameLabel,
                                                 DCType dcType, Image mainImage, string text, [CanBeNull] Image buttonImage = null, [CanBeNull] Action onButtonClick = null)
            : base(metricsSender, notificationNameLabel)
        {
            this.dcType = dcType;
            // Four columns: the picture and both buttons size to their content, and the text
            // column takes all the remaining width.
            var layout = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 1, BackColor = backColor};
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.Controls.Add(new CenterImageUserControl {Image = mainImage, Size = new Size(64, 64), BackColor = backColor}, 0, 0);
            layout.Controls.Add(new Label {Text = text, Dock = DockStyle.Fill, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft}, 1, 0);
            // The button is added only when both an image and an action are given; otherwise
            // column 2 stays empty, as it does for the SFR and FSS notices.
            if (buttonImage != null && onButtonClick != null)
            {
                var button = new PictureBox {Image = buttonImage, SizeMode = PictureBoxSizeMode.AutoSize, Cursor = Cursors.Hand, Anchor = AnchorStyles.None};
                button.Click += (sender, args) =>
                    {
                        // The click is reported before the action runs, so it is counted whatever
                        // the action then does.
                        metricsSender.SubmitClickOnTheLinkEvent(notificationNameLabel);
                        onButtonClick();
                    };
                layout.Controls.Add(button, 2, 0);
            }
            var close = new PictureBox {Image = KonturIconicImageAccessorCreator.Create("", Color.FromArgb(214, 214, 214)).Small, SizeMode = PictureBoxSizeMode.AutoSize, Cursor = Cursors.Hand};
            close.Click += (sender, args) => HideNotification();
            layout.Controls.Add(close, 3, 0);
            Controls.Add(layout);
            // Fixed height that holds the 64-pixel picture in the single row.
            Height = 72;
        }

        /// <summary>
        /// Returns a new one-element array on each read; the container tests it with Contains
        /// against the selected kind.
        /// </summary>
        protected internal override DCType[] AllowedTabs => new[] {dcType};

        private readonly DCType dcType;
        private static readonly Color backColor = Color.FromArgb(34, 145, 255);
    }

    public class SfrRemovalNotificationUserControl : RemovalNotificationUserControl
    {
        public SfrRemovalNotificationUserControl([NotNull] INotificationUserControlMetricsSender metricsSender)
            : base(metricsSender, Event.Label.SfrRemovalNotification, DCType.Sfr, NotificationImageAccessor.SfrRemovalMainImage,
                   "Отчеты в СФР больше не отправляются из этой программы. Отправленные отчеты остаются в списке и в архиве.")
        {
        }
    }

    public class FssRemovalNotificationUserControl : RemovalNotificationUserControl
    {
        public FssRemovalNotificationUserControl([NotNull] INotificationUserControlMetricsSender metricsSender)
            : base(metricsSender, Event.Label.FssRemovalNotification, DCType.Fss, NotificationImageAccessor.FssRemovalMainImage,
                   "Отчеты в ФСС больше не отправляются из этой программы. Отправленные отчеты остаются в списке и в архиве.")
        {
        }
    }

    /// <summary>Letters move to the web version on the server of the first active account; its button opens them there.</summary>
    public class LettersRemovalNotificationUserControl : RemovalNotificationUserControl
    {
        public LettersRemovalNotificationUserControl([NotNull] INotificationUserControlMetricsSender metricsSender, [NotNull] IAccountCore accountCore,
                                                     [NotNull] IBrowser browser)
            : base(metricsSender, Event.Label.LettersRemovalNotification, DCType.Letter, NotificationImageAccessor.LettersRemovalMainImage,
                   "Письма теперь отправляются и принимаются в веб-версии. Полученные письма остаются в списке.", NotificationImageAccessor.GoToLettersButton,
                   () => browser.TryOpen(LettersUrl(accountCore)))
        {
        }

        private static string LettersUrl(IAccountCore accountCore)
        {
            var serverName = (accountCore.GetActiveAccounts().FirstOrDefault() as IServerAccount)?.ServerName ?? "server.example";
            return "https://" + serverName + "/home/index#/letters/";
        }
    }
}
