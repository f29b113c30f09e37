/*
 * Shows the signatures attached to a document as a collapsible list of signer links under a header
 * row made of an icon, a caption and a toggle label. An IGUIRepresentationProvider is assigned
 * through GuiRepresentationProvider, and each of its Rebuilded events rebuilds the list. The
 * rebuild groups signatures by certificate, adds one LinkLabel row per certificate and decides
 * whether the header is shown. Clicking a link opens the shared CertificateViewer. The expanded
 * flag tracks whether the list is showing, and Expandable switches between a toggleable list and
 * one that stays open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using TelnoVik.LIT.ReportsSender.Fonts;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;

namespace TelnoVik.LIT.ReportsSender.Views
{
    public partial class DocumentSignaturesView : UserControl
    {
        /// <summary>
        /// InitIconLabelFont reads signaturesLabel.Font, so it has to run after
        /// InitializeComponent. The icon text is set after the icon font is assigned. With
        /// expandable defaulting to true, Collapse starts the list hidden.
        /// </summary>
        public DocumentSignaturesView()
        {
            InitializeComponent();
            InitIconLabelFont();
            certificateIconLabel.Text = "\uE00A";
            Collapse();
            // One viewer is created here and reused for every link click.
            certificateViewer = new CertificateViewer();
        }

        /// <summary>
        /// Sizes the control by its root table, so the control grows and shrinks as rows are added
        /// or panels are hidden.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return tableLayoutPanel.GetPreferredSize(proposedSize);
        }

        public IGUIRepresentationProvider GuiRepresentationProvider
        {
            get { return guiRepresentationProvider; }
            // Detaching from the old provider first stops it from still triggering rebuilds.
            // Assigning null only detaches. Nothing is rebuilt here; rows appear on the provider's
            // next Rebuilded event.
            set
            {
                UnsubscribeRepresentationProvider();
                guiRepresentationProvider = value;
                SubscribeRepresentationProvider();
            }
        }

        public bool Expandable
        {
            get { return expandable; }
            // False hides the toggle, drops the hand cursor and forces the list open, and Collapse
            // then refuses to hide it. Setting true does not collapse the list by itself.
            set
            {
                expandable = value;
                arrowIconLabel.Visible = expandable;
                signaturesLabel.Cursor = expandable ? Cursors.Hand : Cursors.Default;
                if(!expandable)
                    Expand();
            }
        }

        /// <summary>
        /// The rebuild also uses this to find the old links it must detach and dispose.
        /// </summary>
        public LinkLabel[] GetSignatureLinks()
        {
            return signaturesTableLayoutPanel != null
                && signaturesTableLayoutPanel.Controls != null
                    ? signaturesTableLayoutPanel.Controls.OfType<LinkLabel>().ToArray()
                    : new LinkLabel[0];
        }

        private void InitIconLabelFont()
        {
            // Icons are 1.3 times the caption size, so a 10pt caption gives 13pt icons.
            font = new Font(ReportsSenderFontsAccessor.KonturIconicFontAccessor.FontFamily, signaturesLabel.Font.Size * 1.3f);
            certificateIconLabel.Font = font;
            arrowIconLabel.Font = font;
        }

        private void UnsubscribeRepresentationProvider()
        {
            if(guiRepresentationProvider != null)
                guiRepresentationProvider.Rebuilded -= ParentDataProviderRebuilded;
        }

        private void SubscribeRepresentationProvider()
        {
            if(guiRepresentationProvider != null)
                guiRepresentationProvider.Rebuilded += ParentDataProviderRebuilded;
        }

        /// <summary>
        /// Runs on every provider rebuild and replaces all rows, with layout suspended until the
        /// end.
        /// </summary>
        private void ParentDataProviderRebuilded()
        {
            signaturesTableLayoutPanel.SuspendLayout();

            var representation = guiRepresentationProvider.GetRepresentation();

            // The links are captured before Clear because Clear empties the collection they are
            // read from.
            var oldLinks = GetSignatureLinks();
            signaturesTableLayoutPanel.Controls.Clear();
            foreach(var oldLink in oldLinks)
            {
                oldLink.LinkClicked -= SignatureLinkLabel_LinkClicked;
                oldLink.Dispose();
            }
            signaturesTableLayoutPanel.RowStyles.Clear();
            signaturesTableLayoutPanel.RowCount = 0;

            // Drops tooltips that still point at the disposed links.
            toolTip.RemoveAll();

            // A null list is treated as empty, which hides the whole control content.
            var signatures = representation.Signatures ?? new List<ISignature>();
            if(signatures.Count > 0)
            {
                tableLayoutPanel.Visible = true;
                var signaturesCount = AddSignaturesRows(signatures);
                // The count is of distinct certificates, not signatures. With Expandable true and
                // 1 certificate the header is hidden, the icon moves in front of the row and the
                // row is shown. With 3 certificates the header shows and the list collapses. With
                // Expandable false the header shows and Collapse returns early, so the list stays
                // open.
                var hasMoreThanOneSignatures = !Expandable || signaturesCount > 1;
                var hasOneSignature = Expandable && signaturesCount == 1;
                expandTableLayoutPanel.Visible = hasMoreThanOneSignatures;
                SetCertificateIcon(hasOneSignature);
                if(signaturesCount == 1)
                    Expand();
                else
                    Collapse();
            }
            else
                tableLayoutPanel.Visible = false;

            signaturesTableLayoutPanel.ResumeLayout();
        }

        /// <summary>
        /// Each certificate gets an auto-sized row with its link in column 1. Column 0 stays free
        /// for the icon in the single-certificate case.
        /// </summary>
        private int AddSignaturesRows(IEnumerable<ISignature> signatures)
        {
            var certificates = GetCertificatesFromSignatures(signatures);
            signaturesTableLayoutPanel.RowCount = certificates.Count;
            var rowIndex = 0;
            foreach(var certificate in certificates)
            {
                var cert = certificate.Key;
                var roles = certificate.Value;
                signaturesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                signaturesTableLayoutPanel.Controls.Add(CreateSignatureLinkLabel(cert, roles), 1, rowIndex++);
            }
            // Replaces the tooltip set in CreateSignatureLinkLabel: the full text is kept only on
            // links showing an ellipsis, and the others get none.
            SetCertificateTooltips();
            return certificates.Count;
        }

        /// <summary>
        /// Adding the label to the other panel moves it there, since a control has one parent. It
        /// is link blue beside a link and black in the header.
        /// </summary>
        private void SetCertificateIcon(bool showCertificateIconBeforeSignature)
        {
            if(showCertificateIconBeforeSignature)
            {
                certificateIconLabel.ForeColor = CertificateLinkColor;
                signaturesTableLayoutPanel.Controls.Add(certificateIconLabel, 0, 0);
            }
            else
            {
                certificateIconLabel.ForeColor = Color.Black;
                expandTableLayoutPanel.Controls.Add(certificateIconLabel, 0, 0);
            }
        }

        /// <summary>
        /// Does nothing when the control is not expandable, which keeps a non-expandable list
        /// permanently visible.
        /// </summary>
        private void Collapse()
        {
            if(!Expandable)
                return;
            arrowIconLabel.Text = "\uE04C";
            signaturesTableLayoutPanel.Visible = false;
            expanded = false;
        }

        private void Expand()
        {
            arrowIconLabel.Text = "\uE04D";
            signaturesTableLayoutPanel.Visible = true;
            expanded = true;
        }

        /// <summary>
        /// The fixed size, Dock Fill and AutoEllipsis let long text shorten to the column width.
        /// LinkArea makes only part of the text clickable, and Tag carries the certificate to the
        /// click handler.
        /// </summary>
        private LinkLabel CreateSignatureLinkLabel(Certificate certificate, List<string> roles)
        {
            int linkAreaLength;
            var result = new LinkLabel
                {
                    Padding = Padding.Empty,
                    ForeColor = Color.Black,
                    LinkColor = CertificateLinkColor,
                    Margin = Padding.Empty,
                    Text = GetSignatureText(certificate, roles, out linkAreaLength),
                    TextAlign = ContentAlignment.MiddleLeft,
                    Dock = DockStyle.Fill,
                    AutoSize = false,
                    AutoEllipsis = true,
                    LinkArea = new LinkArea(0, linkAreaLength),
                    Tag = certificate
                };

            result.LinkClicked += SignatureLinkLabel_LinkClicked;
            toolTip.SetToolTip(result, result.Text);

            return result;
        }

        /// <summary>
        /// With name N, organisation O and roles [R1], the text is "N (O, R1)" and the link length
        /// is N's length. With [R1, R2] it is "N (O; R1, R2)". With no name it is "O (R1)" and the
        /// whole text is the link.
        /// </summary>
        private static string GetSignatureText(Certificate certificate, List<string> roles, out int linkAreaLength)
        {
            var helper = new CertificateHelper();
            var certificateText = new CertificateText(helper);
            var name = helper.FindFIO(certificate);
            var roleText = string.Join(", ", roles.ToArray());
            var orgInfo = certificateText.GetOrganizationInfo(certificate);
            var delimeter = roles.Count == 1
                                ? ","
                                : ";";
            string res;
            if(!string.IsNullOrEmpty(name))
            {
                res = name + " (" + orgInfo + delimeter + " " + roleText + ")";
                linkAreaLength = name.Length;
            }
            else
            {
                res = orgInfo + " (" + roleText + ")";
                linkAreaLength = res.Length;
            }
            return res;
        }

        /// <summary>
        /// Grouping relies on Certificate equality as a dictionary key. Role descriptions are added
        /// in signature order, and repeats are kept.
        /// </summary>
        private static Dictionary<Certificate, List<string>> GetCertificatesFromSignatures(IEnumerable<ISignature> signatures)
        {
            var certificates = new Dictionary<Certificate, List<string>>();
            foreach(var signature in signatures)
            {
                var cert = signature.Certificate.GetX509Certificate();
                if(!certificates.ContainsKey(cert))
                    certificates.Add(cert, new List<string>());
                certificates[cert].Add(SignatureTypeDescriptor.FindDescription(signature.SignatureTypeObsolete));
            }
            return certificates;
        }

        private void SignatureLinkLabel_LinkClicked(object sender, EventArgs e)
        {
            // The "as" cast leaves certificate null for any other Tag, and then nothing is shown.
            var certificate = ((LinkLabel)sender).Tag as Certificate;
            if(certificate != null)
            {
                var certificateText = new CertificateText(new CertificateHelper());
                certificateViewer.Show(certificate, this, certificateText.GetOrganizationInfo(certificate));
            }
        }

        private void SetCertificateTooltips()
        {
            foreach(Control control in signaturesTableLayoutPanel.Controls)
            {
                var label = control as LinkLabel;
                if(label != null)
                    toolTip.SetToolTip(label, label.IsShowingEllipsis() ? label.Text : null);
            }
        }

        /// <summary>
        /// Shared by the caption and the toggle label.
        /// </summary>
        private void ExpandSignaturesSwitch_Click(object sender, EventArgs e)
        {
            FlipExpanded();
        }

        private void FlipExpanded()
        {
            if(expanded)
                Collapse();
            else
                Expand();
        }

        /// <summary>
        /// Return toggles the list, Down only expands and Up only collapses, and other keys are
        /// ignored. Up still goes through Collapse, so it cannot hide a non-expandable list.
        /// </summary>
        private void arrowIconLabel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch(e.KeyCode)
            {
            case Keys.Return:
                FlipExpanded();
                break;
            case Keys.Down:
                {
                    if(!expanded)
                        Expand();
                    break;
                }
            case Keys.Up:
                {
                    if(expanded)
                        Collapse();
                    break;
                }
            }
        }

        /// <summary>
        /// Disposing components releases the tooltip, and the base call disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private readonly Color CertificateLinkColor = Color.FromArgb(0x00, 0x66, 0xCC);
        private readonly CertificateViewer certificateViewer;
        private Font font;
        /// <summary>
        /// Mirrors whether signaturesTableLayoutPanel is visible; only Expand and Collapse change
        /// it.
        /// </summary>
        private bool expanded;
        private bool expandable = true;
        private IGUIRepresentationProvider guiRepresentationProvider;
    }
}
