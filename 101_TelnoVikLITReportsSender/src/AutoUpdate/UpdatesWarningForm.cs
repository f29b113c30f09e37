/*
 * A dialog that tells the user an update is available and shows its status, a text summary of the
 * new features, and a link to a full description. The constructor with arguments fills everything
 * at once. It sets the status label and whether the checkbox is enabled from the update status,
 * writes the legend, builds the feature summary from the version list, and stores the URL that the
 * link handler later opens through the injected browser. The caller learns the choice from the
 * dialog result, which is OK for download and Cancel for close, and reads DontUpdateToVersion
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Service.AutoUpdate;
using TelnoVik.LIT.KELite.Tools.Browsers;

namespace TelnoVik.LIT.ReportsSender.AutoUpdate
{
    public class UpdatesWarningForm : Form
    {
        /// <summary>
        /// Only builds the controls; the other constructor chains to it before filling them with
        /// update data.
        /// </summary>
        [UsedImplicitly]
        public UpdatesWarningForm()
        {
            InitializeComponent();
        }

        public UpdatesWarningForm(
            [NotNull] AutoUpdateInfo autoUpdateInfo,
            UpdateStatus updateStatus,
            [NotNull] IBrowser browser)
            : this()
        {
            this.browser = browser ?? throw new ArgumentNullException("browser");
            SetStatus(updateStatus);
            SetLegend();
            SetDescription(GetFeaturesDescriptionText(autoUpdateInfo.VersionsData, autoUpdateInfo.BestVersionToUpdateTo));
            fullDescriptionUrl = GetFullDescriptionUrl(autoUpdateInfo.BestVersionToUpdateTo);
        }

        /// <summary>
        /// The checkbox starts unchecked and is enabled only for Recommended status, so for other
        /// statuses this stays false unless it is changed in code.
        /// </summary>
        public bool DontUpdateToVersion
        {
            get { return cbDontRememberAboutThisUpdate.Checked; }
        }

        /// <summary>
        /// Returns an empty string when either argument is null, which leaves the text box empty.
        /// Otherwise it keeps versions newer than the running core and not newer than the target.
        /// Example: core 1.2, target 1.5, list 1.1, 1.3, 1.5, 1.6 gives 1.3 and 1.5.
        /// </summary>
        private static string GetFeaturesDescriptionText([CanBeNull] IEnumerable<VersionData> versions, [CanBeNull] VersionData versionToUpdateTo)
        {
            if (versionToUpdateTo == null || versions == null)
                return string.Empty;
            var versionsToShowFeaturesFor = versions
                .Where(x => x.Version <= versionToUpdateTo.Version)
                .Where(x => x.Version > KELiteCore.CoreVersion)
                .ToList();
            // Sorts in ascending order so features are listed from the oldest version to the
            // newest; the comparator uses only the Version operators.
            versionsToShowFeaturesFor.Sort(
                (x, y) =>
                {
                    if (x.Version > y.Version)
                        return 1;
                    if (x.Version < y.Version)
                        return -1;
                    return 0;
                });
            return GenerateFeaturesDescriptionText(versionsToShowFeaturesFor, versionToUpdateTo);
        }

        private static string GenerateFeaturesDescriptionText([NotNull] IEnumerable<VersionData> versions, [NotNull] VersionData verToUpdateTo)
        {
            // Flattens each version's feature descriptions in version order and keeps duplicates;
            // AppendFeaturesToStringBuilder removes them.
            var features = versions
                .SelectMany(difVersion => difVersion.Features, (difVersion, feature) => feature.Description)
                .ToArray();
            var sb = new StringBuilder();
            sb.AppendLine(string.Format("Описание обновления {0}.", verToUpdateTo.Version));
            sb.AppendLine("Размер: " + verToUpdateTo.DownloadSize + ".");
            sb.AppendLine();
            sb.AppendLine("Новые возможности:");
            AppendFeaturesToStringBuilder(features, sb);
            sb.AppendLine();
            sb.AppendLine("Обновление можно скачать по адресу:");
            sb.AppendLine(verToUpdateTo.DownloadUrl);
            return sb.ToString();
        }

        private static void AppendFeaturesToStringBuilder(string[] features, StringBuilder sb)
        {
            // Distinct keeps the first occurrence and its order, matching case exactly. Entries
            // equal to the internal-improvements text, ignoring case, are dropped here and
            // replaced by a single bullet at the end. So three versions that each list it give one
            // final line.
            IEnumerable<string> features1 = features
                .Distinct()
                .Where(feature => !IsInternalImprovements(feature));
            bool anyInternalImprovements = features.Any(IsInternalImprovements);

            foreach (string feature in features1)
            {
                sb.AppendLine(" * " + feature);
            }
            if (anyInternalImprovements)
            {
                sb.AppendLine(" * " + internalImprovementsText);
            }
        }

        private static bool IsInternalImprovements(string feature)
        {
            return string.Equals(feature, internalImprovementsText, StringComparison.OrdinalIgnoreCase);
        }

        [NotNull]
        private static string GetFullDescriptionUrl([CanBeNull] VersionData versionToUpdateTo)
        {
            if (versionToUpdateTo == null)
                return string.Empty;
            return versionToUpdateTo.FullDescriptionUrl;
        }

        /// <summary>
        /// Only Recommended lets the user opt out of this update. Blocking shows red text with the
        /// checkbox disabled, and any other status leaves the label empty.
        /// </summary>
        private void SetStatus(UpdateStatus updateStatus)
        {
            switch (updateStatus)
            {
            case UpdateStatus.Blocking:
                SetStatus("Обязательное", Color.Red, false);
                break;
            case UpdateStatus.Recommended:
                SetStatus("Рекомендуемое", DefaultForeColor, true);
                break;
            default:
                SetStatus(string.Empty, DefaultForeColor, false);
                break;
            }
        }

        private void SetLegend()
        {
            var sb = new StringBuilder();
            sb.AppendLine(downloadButtonHint);
            sb.AppendLine();
            sb.AppendLine(closeButtonHint);
            lLegend.Text = sb.ToString();
        }

        private void SetStatus(string statusText, Color color, bool canDontUpdate)
        {
            lStatusDescription.Text = statusText;
            lStatusDescription.ForeColor = color;
            cbDontRememberAboutThisUpdate.Enabled = canDontUpdate;
        }

        private void llFullDescription_LinkClicked(object sender, [NotNull] LinkLabelLinkClickedEventArgs e)
        {
            // Uses the URL captured at construction, which is an empty string when there was no
            // target version.
            browser.TryOpen(fullDescriptionUrl);
        }

        private void tbShortDescription_KeyDown(object sender, [NotNull] KeyEventArgs e)
        {
            // Gives the read-only multiline box Ctrl+A select-all.
            if (e.Control && e.KeyCode == Keys.A)
            {
                tbShortDescription.SelectAll();
            }
        }

        private void SetDescription(string description)
        {
            tbShortDescription.Text = description;
            // Clears any selection left after assigning the text, so the summary does not appear
            // highlighted.
            tbShortDescription.DeselectAll();
        }

        [NotNull]
        private readonly IBrowser browser;

        private readonly string fullDescriptionUrl;

        private const string downloadButtonHint =
            "При нажатии на кнопку \"Загрузить и установить\" \"Сдача-Онлайн Про\" будет закрыт, для загрузки обновления будет запущен Internet Explorer, который скачает файл обновления.";

        private const string closeButtonHint = "При нажатии на кнопку \"Закрыть\" работа приложения будет продолжена.";

        /// <summary>
        /// Feature descriptions are compared with this text ignoring case.
        /// </summary>
        private const string internalImprovementsText = "внутренние технические доработки для улучшения стабильности и производительности";

        #region Windows Forms design

        private System.ComponentModel.IContainer components;

        private TextBox tbShortDescription;
        private Label lStatusDescription;
        private LinkLabel llFullDescription;
        private CheckBox cbDontRememberAboutThisUpdate;
        private Label lLegend;
        private Button bDownload;
        private Button bClose;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.bClose = new System.Windows.Forms.Button();
            this.tbShortDescription = new System.Windows.Forms.TextBox();
            this.lStatusDescription = new System.Windows.Forms.Label();
            this.llFullDescription = new System.Windows.Forms.LinkLabel();
            this.cbDontRememberAboutThisUpdate = new System.Windows.Forms.CheckBox();
            this.lLegend = new System.Windows.Forms.Label();
            this.bDownload = new System.Windows.Forms.Button();
            System.Windows.Forms.Label lShortDescription = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lStatus = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lWelcome = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // lShortDescription
            //
            lShortDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            lShortDescription.AutoSize = true;
            lShortDescription.Location = new System.Drawing.Point(12, 56);
            lShortDescription.Margin = new System.Windows.Forms.Padding(3);
            lShortDescription.Name = "lShortDescription";
            lShortDescription.Size = new System.Drawing.Size(103, 13);
            lShortDescription.TabIndex = 9;
            lShortDescription.Text = "Краткое описание:";
            //
            // lStatus
            //
            lStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            lStatus.AutoSize = true;
            lStatus.Location = new System.Drawing.Point(12, 31);
            lStatus.Name = "lStatus";
            lStatus.Size = new System.Drawing.Size(107, 13);
            lStatus.TabIndex = 7;
            lStatus.Text = "Статус обновления:";
            //
            // lWelcome
            //
            lWelcome.AutoSize = true;
            lWelcome.Location = new System.Drawing.Point(12, 9);
            lWelcome.Name = "lWelcome";
            lWelcome.Size = new System.Drawing.Size(243, 13);
            lWelcome.TabIndex = 6;
            lWelcome.Text = "Доступно обновление \"Сдача-Онлайн Про\".";
            //
            // bClose
            //
            this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bClose.AutoSize = true;
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bClose.Location = new System.Drawing.Point(424, 511);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(75, 23);
            this.bClose.TabIndex = 1;
            this.bClose.Text = "&Закрыть";
            this.bClose.UseVisualStyleBackColor = true;
            //
            // tbShortDescription
            //
            this.tbShortDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                     | System.Windows.Forms.AnchorStyles.Left)
                                                                                    | System.Windows.Forms.AnchorStyles.Right)));
            this.tbShortDescription.Location = new System.Drawing.Point(15, 75);
            this.tbShortDescription.Multiline = true;
            this.tbShortDescription.Name = "tbShortDescription";
            this.tbShortDescription.ReadOnly = true;
            this.tbShortDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbShortDescription.Size = new System.Drawing.Size(484, 313);
            this.tbShortDescription.TabIndex = 2;
            this.tbShortDescription.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbShortDescription_KeyDown);
            //
            // lStatusDescription
            //
            this.lStatusDescription.AutoSize = true;
            this.lStatusDescription.Location = new System.Drawing.Point(125, 31);
            this.lStatusDescription.Name = "lStatusDescription";
            this.lStatusDescription.Size = new System.Drawing.Size(0, 13);
            this.lStatusDescription.TabIndex = 8;
            //
            // llFullDescription
            //
            this.llFullDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.llFullDescription.AutoEllipsis = true;
            this.llFullDescription.Location = new System.Drawing.Point(12, 391);
            this.llFullDescription.Name = "llFullDescription";
            this.llFullDescription.Size = new System.Drawing.Size(406, 21);
            this.llFullDescription.TabIndex = 3;
            this.llFullDescription.TabStop = true;
            this.llFullDescription.Text = "Полное описание обновления";
            this.llFullDescription.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llFullDescription_LinkClicked);
            //
            // cbDontRememberAboutThisUpdate
            //
            this.cbDontRememberAboutThisUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbDontRememberAboutThisUpdate.AutoSize = true;
            this.cbDontRememberAboutThisUpdate.Location = new System.Drawing.Point(15, 415);
            this.cbDontRememberAboutThisUpdate.Name = "cbDontRememberAboutThisUpdate";
            this.cbDontRememberAboutThisUpdate.Size = new System.Drawing.Size(283, 17);
            this.cbDontRememberAboutThisUpdate.TabIndex = 4;
            this.cbDontRememberAboutThisUpdate.Text = "Больше не предлагать загрузку этого обновления";
            this.cbDontRememberAboutThisUpdate.UseVisualStyleBackColor = true;
            //
            // lLegend
            //
            this.lLegend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                                                                         | System.Windows.Forms.AnchorStyles.Right)));
            this.lLegend.Location = new System.Drawing.Point(12, 435);
            this.lLegend.Name = "lLegend";
            this.lLegend.Size = new System.Drawing.Size(487, 64);
            this.lLegend.TabIndex = 5;
            //
            // bDownload
            //
            this.bDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bDownload.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bDownload.Location = new System.Drawing.Point(257, 511);
            this.bDownload.Name = "bDownload";
            this.bDownload.Size = new System.Drawing.Size(161, 23);
            this.bDownload.TabIndex = 0;
            this.bDownload.Text = "Загрузить и &установить";
            this.bDownload.UseVisualStyleBackColor = true;
            //
            // UpdatesWarningForm
            //
            this.AcceptButton = this.bDownload;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bClose;
            this.ClientSize = new System.Drawing.Size(511, 546);
            this.Controls.Add(this.bDownload);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.lLegend);
            this.Controls.Add(this.cbDontRememberAboutThisUpdate);
            this.Controls.Add(this.llFullDescription);
            this.Controls.Add(this.lStatusDescription);
            this.Controls.Add(this.tbShortDescription);
            this.Controls.Add(lStatus);
            this.Controls.Add(lWelcome);
            this.Controls.Add(lShortDescription);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 350);
            this.Name = "UpdatesWarningForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Обновление \"Сдача-Онлайн Про\"";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
