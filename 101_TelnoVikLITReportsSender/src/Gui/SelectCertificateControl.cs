/*
 * The chosen certificate lives in one field. The Certificate setter, the change link (a dialog
 * over the user's certificate store) and the clear link all set it through that setter. Each
 * change of the certificate, of its empty text or of CanClearCertificate redraws the label and
 * links through ShowCertificate. CertificateChanged is raised only when the new certificate
 * differs from the old one by Equals. SelectCertificateMultilineControl wraps this control and
 * sets its wrapping again on each resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Service.Manager.Fss;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using TelnoVik.LIT.ReportsSender.Gui.CertificateForm;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// The certificate chosen for something: its owner and term (or the text for none), a link that chooses another
    /// among the user's certificates (those the filter lets through are offered first) and one that clears it.
    /// </summary>
    public class SelectCertificateControl : UserControl
    {
        public SelectCertificateControl()
        {
            certificateLabel = new Label {AutoSize = true, Margin = new Padding(0, 3, 6, 0)};
            changeLinkLabel = new LinkLabel {AutoSize = true, Text = "Выбрать", Margin = new Padding(0, 3, 6, 0)};
            clearLinkLabel = new LinkLabel {AutoSize = true, Text = "Очистить", Margin = new Padding(0, 3, 0, 0)};
            changeLinkLabel.LinkClicked += (sender, args) => ChooseCertificate();
            clearLinkLabel.LinkClicked += (sender, args) => Certificate = null;
            layoutPanel = new FlowLayoutPanel {Dock = DockStyle.Fill, AutoSize = true, WrapContents = false};
            layoutPanel.Controls.AddRange(new Control[] {certificateLabel, changeLinkLabel, clearLinkLabel});
            Controls.Add(layoutPanel);
            // The certificateHelper field initializer has already run at this point, so the
            // default filtrator is built on the control's own helper. SetCertificatesFiltrator may
            // replace it before the dialog opens.
            certificatesFiltrator = new CertificatesFiltrator(certificateHelper);
            // With no certificate yet, this shows the empty-choice text in grey.
            ShowCertificate();
        }

        /// <summary>The certificate changed (null: cleared).</summary>
        public event Action<Certificate> CertificateChanged = certificate => { };

        [CanBeNull]
        public Certificate Certificate
        {
            get => certificate;
            set
            {
                // An equal value returns early, with no redraw and no event.
                if (Equals(certificate, value))
                    return;
                certificate = value;
                ShowCertificate();
                CertificateChanged(certificate);
            }
        }

        /// <summary>The text shown while no certificate is chosen.</summary>
        public string CertificateText
        {
            get => certificateText;
            set
            {
                // Null is stored as empty.
                certificateText = value ?? string.Empty;
                ShowCertificate();
            }
        }

        public bool CanChangeCertificate
        {
            get => changeLinkLabel.Visible;
            // Only hides or shows the link. ShowCertificate changes the link's text but not its
            // visibility.
            set => changeLinkLabel.Visible = value;
        }

        public bool CanClearCertificate
        {
            get => canClearCertificate;
            set
            {
                // The clear link shows only when this is true and a certificate is chosen.
                canClearCertificate = value;
                ShowCertificate();
            }
        }

        public void SetCertificatesFiltrator([NotNull] ICertificatesFiltrator filtrator)
        {
            certificatesFiltrator = filtrator ?? throw new ArgumentNullException(nameof(filtrator));
        }

        /// <summary>The text and the links go on to the next line when they do not fit.</summary>
        internal bool WrapText
        {
            set
            {
                layoutPanel.WrapContents = value;
                // The label's width is capped at the control's width less 10, but no less than
                // 100; a height of 0 leaves height free, so the text wraps. A width of 300 gives
                // 290, and 80 gives 100. The cap is computed once, when set, so it must be set
                // again after a resize.
                certificateLabel.MaximumSize = value ? new Size(Math.Max(Width - 10, 100), 0) : Size.Empty;
            }
        }

        private void ChooseCertificate()
        {
            // The store is read anew each time the dialog opens.
            var certificates = new CertificatesStore().GetCertificates();
            using (var form = new SelectCertificateForm(certificates, certificateHelper, new CertificateText(certificateHelper), certificatesFiltrator,
                                                        KEContainer.Instance.Get<IBrowser>(), certificate))
            {
                // Cancel, or OK with nothing selected, leaves the certificate as it was.
                if (form.ShowDialog(FindForm()) == DialogResult.OK && form.SelectedCertificate != null)
                    Certificate = form.SelectedCertificate;
            }
        }

        private void ShowCertificate()
        {
            certificateLabel.Text = certificate == null ? certificateText : new CertificateText(certificateHelper).GetOrganizationInfoWithValidTo(certificate);
            certificateLabel.ForeColor = certificate == null ? SystemColors.GrayText : SystemColors.ControlText;
            // The link reads choose while nothing is chosen, and change once a certificate is.
            changeLinkLabel.Text = certificate == null ? "Выбрать" : "Изменить";
            clearLinkLabel.Visible = canClearCertificate && certificate != null;
        }

        private readonly ICertificateHelper certificateHelper = new CertificateHelper();
        private readonly Label certificateLabel;
        private readonly LinkLabel changeLinkLabel;
        private readonly LinkLabel clearLinkLabel;
        private readonly FlowLayoutPanel layoutPanel;
        private ICertificatesFiltrator certificatesFiltrator;
        private Certificate certificate;
        private string certificateText = "Сертификат не выбран";
        private bool canClearCertificate = true;
    }

    /// <summary>The same choice of a certificate, its text wrapping over several lines.</summary>
    public class SelectCertificateMultilineControl : UserControl
    {
        public SelectCertificateMultilineControl()
        {
            // The wrap width set here uses the control's width at creation time.
            SelectCertificateControl = new SelectCertificateControl {Dock = DockStyle.Fill, AutoSize = true, WrapText = true};
            Controls.Add(SelectCertificateControl);
            // Setting WrapText again on each resize recomputes the label's maximum width from the
            // new width.
            Resize += (sender, args) => SelectCertificateControl.WrapText = true;
        }

        public SelectCertificateControl SelectCertificateControl { get; }
    }
}
