// TelnoVik.LIT.KELite.Tools.GUIControls (+ .UserHelpingControls): WinForms controls of the desktop program.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.Browsers;

namespace TelnoVik.LIT.KELite.Tools.GUIControls
{
    /// <summary>An image followed by a wrapped message.</summary>
    public class ImageLabel : UserControl
    {
        private readonly PictureBox picture = new PictureBox {SizeMode = PictureBoxSizeMode.AutoSize, Dock = DockStyle.Left};
        private readonly Label message = new Label {AutoSize = true, Dock = DockStyle.Fill};

        public ImageLabel()
        {
            // WinForms lays out docked controls from the last added back to the first, so the
            // picture, added after the label, claims the left edge before the label fills the
            // rest; adding them the other way round would let the label cover the picture.
            Controls.Add(message);
            Controls.Add(picture);
        }

        public Image Image
        {
            get => picture.Image;
            // A null image also hides the picture box, so the label then fills the whole control
            // instead of leaving an empty strip on the left.
            set { picture.Image = value; picture.Visible = value != null; }
        }

        /// <summary>
        /// UserControl hides Text from the designer; this shows it again and routes it to the
        /// message label rather than to the control itself.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get => message.Text;
            set => message.Text = value;
        }

        /// <summary>
        /// The one value becomes both the margin and the padding of the picture (and, in the next
        /// line, of the label); the getter reports only the margin.
        /// </summary>
        public Padding ImageMargin { get => picture.Margin; set => picture.Padding = picture.Margin = value; }
        public Padding MessageMargin { get => message.Margin; set => message.Padding = message.Margin = value; }
    }

    /// <summary>A text box that raises Search after the user stops typing for AutoSearchDelay ms (0: on Enter only), with a watermark.</summary>
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// A WinForms timer, so Tick, and with it Search, runs on the UI thread.
        /// </summary>
        private readonly Timer timer = new Timer();
        private string watermarkText = "";

        public SearchTextBox()
        {
            // Stopping first makes each pause in typing raise Search just once.
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                OnSearch();
            };
            AutoSearchDelay = 500;
            WatermarkColor = SystemColors.GrayText;
            ErrorColor = Color.FromArgb(255, 192, 192);
        }

        public event EventHandler Search;

        public int AutoSearchDelay { get; set; }
        public Color WatermarkColor { get; set; }
        public Color ErrorColor { get; set; }

        public string WatermarkText
        {
            get => watermarkText;
            // Null is kept as an empty string so WndProc can test its length; Invalidate repaints
            // the box so the new watermark shows at once.
            set { watermarkText = value ?? ""; Invalidate(); }
        }

        /// <summary>Marks the text as giving no result (or clears the mark).</summary>
        public void SetError(bool error) => BackColor = error ? ErrorColor : SystemColors.Window;

        /// <summary>Clears the text without searching.</summary>
        public void ResetSearch()
        {
            timer.Stop();
            Text = "";
            SetError(false);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Every change restarts the countdown: with AutoSearchDelay 500 and the user typing
            // "a", "b", "c" quickly, Search is raised once, 500 ms after "c". Only changes made
            // while the box has focus start it, so text set by code while unfocused raises
            // nothing; a delay of 0 or less leaves only Enter.
            timer.Stop();
            if (AutoSearchDelay > 0 && Focused)
            {
                timer.Interval = AutoSearchDelay;
                timer.Start();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                // Enter searches at once and cancels a pending timed search so it is not raised a
                // second time; the keystroke itself is kept from reaching the text box.
                timer.Stop();
                e.SuppressKeyPress = true;
                OnSearch();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The watermark is drawn after the box has painted itself, on top of it, and only
            // while the box is empty, unfocused and has a watermark, so it vanishes as soon as the
            // user focuses or types.
            base.WndProc(ref m);
            const int wmPaint = 0x000F;
            if (m.Msg == wmPaint && TextLength == 0 && !Focused && watermarkText.Length > 0)
                using (var graphics = CreateGraphics())
                    TextRenderer.DrawText(graphics, watermarkText, Font, ClientRectangle, WatermarkColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Derived boxes can override this to act before or instead of the event.
        /// </summary>
        protected virtual void OnSearch() => Search?.Invoke(this, EventArgs.Empty);

        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the timer; the finalizer path leaves it alone.
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Tells that no certificates were found, with a link to how to install one.</summary>
    public class CertificatesNotFoundControl : UserControl
    {
        private readonly LinkLabel link = new LinkLabel {Dock = DockStyle.Fill, Text = "Сертификаты не найдены. Как установить сертификат?"};

        public CertificatesNotFoundControl()
        {
            // Forwards the click with this control as sender, so handlers see the control, not its
            // inner link.
            link.LinkClicked += (sender, args) => LinkClicked?.Invoke(this, args);
            Controls.Add(link);
        }

        public event LinkLabelLinkClickedEventHandler LinkClicked;
    }

    /// <summary>Tells that no organizations were found, offering to add one or to refresh the list.</summary>
    public class OrganizationsNotFoundControl : UserControl
    {
        private readonly LinkLabel add = new LinkLabel {Text = "Добавить организацию", AutoSize = true};
        private readonly LinkLabel refresh = new LinkLabel {Text = "Обновить список", AutoSize = true};

        public OrganizationsNotFoundControl()
        {
            var panel = new FlowLayoutPanel {Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown};
            panel.Controls.Add(new Label {Text = "Организации не найдены", AutoSize = true});
            panel.Controls.Add(add);
            panel.Controls.Add(refresh);
            Controls.Add(panel);
            // The links' own events are re-raised as plain events of this control; the link
            // arguments are dropped.
            add.LinkClicked += (sender, args) => AddClicked?.Invoke(this, EventArgs.Empty);
            refresh.LinkClicked += (sender, args) => UpdateClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler AddClicked;
        public event EventHandler UpdateClicked;

        /// <summary>
        /// Hiding a link takes it out of the flow panel's layout, so the remaining items close up.
        /// </summary>
        public bool CanAdd { get => add.Visible; set => add.Visible = value; }
        public bool CanRefresh { get => refresh.Visible; set => refresh.Visible = value; }
    }
}

namespace TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls
{
    /// <summary>
    /// Help topics: paths under the help site whose address LocalInformation.xml gives (HelpUrl); a full address is
    /// opened as it is.
    /// </summary>
    public static class HelpTopics
    {
        /// <summary>
        /// Paths relative to the help site's address; GetUrl joins them to it.
        /// </summary>
        public const string CreateAccount = "create-account";
        public const string ErrorInformation = "error-information";
        public const string FAQ_WhatCertToChoose = "faq/what-certificate-to-choose";
        public const string FAQ_WhatIsMRI = "faq/what-is-mri";
        public const string FAQ_WhatIsServerName = "faq/what-is-server-name";
        public const string FAQ_WhySecondRegNumber = "faq/why-second-reg-number";
        public const string WWW_InstallCertificateToRegistry = "install-certificate-to-registry";
        public const string WWW_InstallPersonalCertificate = "install-personal-certificate";
        public const string WWW_ObtainPersonalCertificate = "obtain-personal-certificate";
        public const string WWW_CertificateInvalid = "certificate-invalid";
        public const string WWW_Questionnaire = "questionnaire";

        /// <summary>The address of the topic (the help site's start page for none); null when no help site is set.</summary>
        public static string GetUrl(string topic)
        {
            // A topic that already parses as an absolute URI is returned without reading the
            // settings.
            if (!string.IsNullOrEmpty(topic) && Uri.TryCreate(topic, UriKind.Absolute, out var absolute)) return absolute.ToString();
            // The settings are read anew on each call, so a changed help address takes effect at
            // once.
            var baseUrl = new LocalInformation.LocalInformationProvider().Settings.HelpUrl;
            if (string.IsNullOrEmpty(baseUrl)) return null;
            // Trailing slashes of the base and leading ones of the topic are trimmed so exactly
            // one joins them: base "help/" and topic "/faq/what-is-mri" give
            // "help/faq/what-is-mri".
            return string.IsNullOrEmpty(topic) ? baseUrl : baseUrl.TrimEnd('/') + "/" + topic.TrimStart('/');
        }
    }

    public static class HelpExtensions
    {
        /// <summary>Opens the help topic in the browser; tells the user when there is no help address.</summary>
        public static void ShowHelpTopic(this Control owner, string topic, IBrowser browser)
        {
            var url = HelpTopics.GetUrl(topic);
            // A missing help address and a browser that fails to open lead to the same message;
            // the address is added to it only when there is one.
            if (url == null || !browser.TryOpen(url))
                MessageBox.Show(owner, "Не удалось открыть справку" + (url == null ? "" : ": " + url), "Справка", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>A "?" link that opens its help page in the browser.</summary>
    public class HelpRunner : UserControl
    {
        private readonly LinkLabel link = new LinkLabel {Text = "?", AutoSize = true, Dock = DockStyle.Fill};
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Replaceable through the Browser property, whose setter refuses null, so ShowHelp never
        /// has to check it.
        /// </summary>
        private IBrowser browser = new Browser();

        public HelpRunner()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            link.LinkClicked += (sender, args) => ShowHelp();
            Controls.Add(link);
        }

        public string HelpLink { get; set; }

        /// <summary>The hint shown when the pointer rests on the link.</summary>
        public string ToolTip
        {
            get => toolTip.GetToolTip(link);
            set => toolTip.SetToolTip(link, value);
        }

        public IBrowser Browser
        {
            get => browser;
            set => browser = value ?? throw new ArgumentNullException(nameof(value));
        }

        public void ShowHelp()
        {
            var url = HelpTopics.GetUrl(HelpLink);
            // With no HelpLink nothing opens, even though GetUrl would give the start page; a
            // failed open is not reported, unlike in ShowHelpTopic.
            if (!string.IsNullOrEmpty(HelpLink) && url != null) browser.TryOpen(url);
        }
    }

    /// <summary>A button that can click itself after a countdown shown on it.</summary>
    public class ButtonAutoClick : Button
    {
        /// <summary>
        /// The text before the countdown began; null while no countdown runs.
        /// </summary>
        private string baseText;

        internal void ShowCountdown(int secondsLeft)
        {
            // Captured only on the first call, so each later call rebuilds from the plain text
            // rather than appending to it: with text "OK", 3 shows "OK (3)", 2 shows "OK (2)" and
            // 0 shows "OK".
            if (baseText == null) baseText = Text;
            Text = secondsLeft > 0 ? $"{baseText} ({secondsLeft})" : baseText;
        }

        internal void ResetCountdown()
        {
            // Clearing it lets the next countdown capture the text afresh.
            if (baseText != null) Text = baseText;
            baseText = null;
        }
    }

    /// <summary>Clicks a button of the form after a pause unless the user acts first.</summary>
    public class ButtonClicker
    {
        private readonly FormButtonClicker owner;
        private readonly Button button;

        /// <summary>
        /// Internal, so clickers come only from FormButtonClicker.CreateButtonClicker, which also
        /// ties the button's mouse press to Stop.
        /// </summary>
        internal ButtonClicker(FormButtonClicker owner, Button button)
        {
            this.owner = owner;
            this.button = button;
        }

        /// <summary>Clicks the button after the given number of seconds (counting down on it).</summary>
        public void PerformPendingClick(int seconds) => owner.Start(this, seconds);

        internal Button Button => button;
    }

    /// <summary>Pending automatic clicks on a form's buttons; any click or key press of the user stops them.</summary>
    public class FormButtonClicker
    {
        private readonly Form form;
        private readonly Timer timer = new Timer {Interval = 1000};
        private ButtonClicker pending;
        private int secondsLeft;

        public FormButtonClicker(Form form)
        {
            this.form = form ?? throw new ArgumentNullException(nameof(form));
            timer.Tick += (sender, args) => Tick();
            // KeyPreview lets the form see key presses even while a child control has focus, so
            // any key cancels the click.
            form.KeyPreview = true;
            form.KeyDown += (sender, args) => Stop();
            // The form's MouseDown fires only for its own surface, not for its child controls;
            // this is why CreateButtonClicker also hooks each button.
            form.MouseDown += (sender, args) => Stop();
            form.FormClosed += (sender, args) => timer.Dispose();
        }

        /// <summary>
        /// Raised only when a pending click is cancelled, not when the click is carried out.
        /// </summary>
        public event Action StopEvent;

        public ButtonClicker CreateButtonClicker(Button button)
        {
            button.MouseDown += (sender, args) => Stop();
            return new ButtonClicker(this, button);
        }

        internal void Start(ButtonClicker clicker, int seconds)
        {
            pending = clicker;
            // Negative seconds count as 0. Each tick takes one off: with 3 the button shows (3),
            // then (2), (1), and on the third tick it is clicked; with 0 it is clicked on the
            // first tick, about a second later.
            secondsLeft = Math.Max(0, seconds);
            (clicker.Button as ButtonAutoClick)?.ShowCountdown(secondsLeft);
            timer.Start();
        }

        public void Stop()
        {
            // Without a pending click, the user's clicks and keys change nothing and StopEvent is
            // not raised.
            if (pending == null) return;
            timer.Stop();
            (pending.Button as ButtonAutoClick)?.ResetCountdown();
            pending = null;
            StopEvent?.Invoke();
        }

        private void Tick()
        {
            if (pending == null) return;
            secondsLeft--;
            var button = pending.Button;
            (button as ButtonAutoClick)?.ShowCountdown(secondsLeft);
            if (secondsLeft > 0) return;
            timer.Stop();
            // Pending is cleared before clicking, so a Stop triggered from the button's Click
            // handler finds nothing to cancel and raises no StopEvent.
            pending = null;
            (button as ButtonAutoClick)?.ResetCountdown();
            // A button disabled meanwhile, or a form already disposed, is not clicked; a plain
            // Button is clicked the same way but shows no countdown.
            if (button.Enabled && !form.IsDisposed) button.PerformClick();
        }
    }

    /// <summary>A read-only rich text box whose links open in the browser.</summary>
    public class RichTextBoxCustom : RichTextBox
    {
        private readonly IBrowser browser = new Browser();

        public RichTextBoxCustom()
        {
            // Makes addresses in the text clickable, so clicking one reaches OnLinkClicked.
            DetectUrls = true;
        }

        protected override void OnLinkClicked(LinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            // Handlers of LinkClicked run first; the link is then opened whatever they did, and a
            // failed open is ignored.
            browser.TryOpen(e.LinkText);
        }
    }
}
