// TelnoVik.LIT.KELite.Core.Service.Notification: the notice that the program's database is near its limit or full.
using System;
using System.Globalization;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;

namespace TelnoVik.LIT.KELite.Core.Service.Notification
{
    /// <summary>
    /// Tells how full the database is and what to do; the help page on the database's size opens from its link. The
    /// user may hide the notice of this state (the caller keeps that).
    /// </summary>
    public class DBSizeNotificationForm : NotificationFormBase
    {
        private const string helpTopic = "database-size";
        private const string helpPhrase = "справке";
        private readonly IBrowser browser;

        public DBSizeNotificationForm(DBState state, IBrowser browser)
        {
            if (state == null) throw new ArgumentNullException(nameof(state));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            Text = "Размер базы данных";
            CaptionLabel.Text = state.Size == DBSizeState.DBSizeState.Exceeded
                                    ? "База данных заполнена"
                                    : "База данных почти заполнена";
            SubCaptionLabel.Text = $"Занято {ToMegabytes(state.SizeInBytes)} МБ" +
                                   (state.LimitInBytes == null ? "" : $" из {ToMegabytes(state.LimitInBytes.Value)} МБ");
            DescriptionLinkLabel.Text = state.Size == DBSizeState.DBSizeState.Exceeded
                                            ? "Добавление, отправка и получение документов остановлены. Перенесите старые документы в архив и удалите ненужные, или перейдите на сетевой сервер базы данных. Подробнее — в справке."
                                            : "Скоро добавлять, отправлять и получать документы станет нельзя. Перенесите старые документы в архив и удалите ненужные, или перейдите на сетевой сервер базы данных. Подробнее — в справке.";
            DescriptionLinkLabel.AddLink(helpPhrase, helpTopic);
            DetailedDescriptionLabel.Text = string.Empty;
            CloseButton.Text = "Подробнее";
            ClientSize = new System.Drawing.Size(600, 220);
        }

        protected override void descriptionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs eventArgs)
        {
            if (eventArgs.Link.LinkData is string topic)
                this.ShowHelpTopic(topic, browser);
        }

        /// <summary>The action button opens the same help page as the link.</summary>
        protected override void OnCloseButtonAction() => this.ShowHelpTopic(helpTopic, browser);

        private static string ToMegabytes(long bytes) => (bytes / (1024 * 1024)).ToString(CultureInfo.InvariantCulture);
    }
}
