// TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations: the failure of a job in the user's words (what happened and what to
// do), and the window that shows the whole story.
using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Kontur.KELite.Api.Client;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;

namespace TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations
{
    /// <summary>
    /// Turns a job's exception into a title and an advice for the user. The wording is chosen by
    /// the known failure found along the exception's chain of inner exceptions, and the whole
    /// exception is kept for the technical part of the detailed message.
    /// </summary>
    public class JobErrorPresentationFactory : IJobErrorPresentationFactory
    {
        public IJobErrorPresentation Create(Exception exception)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            // The service's answer is looked for before a network failure, at any depth, so an
            // exception that wraps both is shown by the service's status code.
            var apiException = Find<KELiteApiException>(exception);
            if (apiException != null)
                return FromServiceAnswer(exception, apiException);
            var webException = Find<WebException>(exception);
            if (webException != null)
                return new JobErrorPresentation(exception, "Не удалось связаться с сервером.",
                                                "Проверьте подключение к интернету и настройки прокси-сервера в меню \"Настройки/Подключение\", затем повторите задание.");
            // Any other failure keeps the exception's own message as the title and gives no
            // advice.
            return new JobErrorPresentation(exception, exception.Message, null);
        }

        private static IJobErrorPresentation FromServiceAnswer(Exception exception, KELiteApiException apiException)
        {
            // Example: 401 and 403 both give the access wording, and 404 gives the not-found
            // wording. 503 falls to default and, being at least 500, gives the wording for a
            // server that is unavailable for now. 400 gives the refused-request title, with the
            // answer's content as the advice.
            switch (apiException.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    return new JobErrorPresentation(exception, "Сервер отказал в доступе.",
                                                    "Проверьте, что сертификат пользователя действителен и пользователь подключен к сервису, в меню \"Настройки/Пользователи и организации\".");
                case HttpStatusCode.NotFound:
                    return new JobErrorPresentation(exception, "Сервер не нашел запрошенного: пользователя, организации или документооборота.",
                                                    "Проверьте пользователя в меню \"Настройки/Пользователи и организации\".");
                default:
                    return (int)apiException.StatusCode >= 500
                               ? new JobErrorPresentation(exception, "Сервер временно недоступен.", "Повторите задание позже.")
                               : new JobErrorPresentation(exception, "Сервер не принял запрос.", apiException.Content);
            }
        }

        /// <summary>
        /// Checks the outer exception and then each InnerException in turn, and returns the first
        /// one that is T or derives from it. For an AggregateException only its first inner
        /// exception is followed.
        /// </summary>
        private static T Find<T>(Exception exception) where T : Exception
        {
            for (var current = exception; current != null; current = current.InnerException)
                if (current is T found)
                    return found;
            return null;
        }

        private class JobErrorPresentation : IJobErrorPresentation
        {
            private readonly Exception exception;
            private readonly string advice;

            public JobErrorPresentation(Exception exception, string titleMessage, string advice)
            {
                this.exception = exception;
                this.advice = advice;
                TitleMessage = titleMessage;
            }

            public string TitleMessage { get; }

            /// <summary>
            /// Example: title "A." with advice "B." gives "A. B.". A null or empty advice gives the
            /// title alone.
            /// </summary>
            public string ErrorMessage => string.IsNullOrEmpty(advice) ? TitleMessage : TitleMessage + " " + advice;

            /// <summary>
            /// Writes the sections in a fixed order. The job comes first when it is given, then the
            /// error, then the advice and the decision when they are not empty. Last come a blank
            /// line, a heading and exception.ToString(), which includes the stack trace and the
            /// inner exceptions.
            /// </summary>
            public string GetRtfDetailedMessage(IJob job, string decisionText)
            {
                var rtf = new RtfText();
                if (job != null)
                    rtf.Bold("Задание: ").Line(job.Text());
                rtf.Bold("Ошибка: ").Line(TitleMessage);
                if (!string.IsNullOrEmpty(advice))
                    rtf.Bold("Что делать: ").Line(advice);
                if (!string.IsNullOrEmpty(decisionText))
                    rtf.Bold("Решение: ").Line(decisionText);
                // The exception is not null here, because Create refuses null before it builds any
                // presentation.
                rtf.Line("").Bold("Техническая информация:").Line("").Line(exception.ToString());
                return rtf.ToString();
            }
        }
    }

    /// <summary>Plain text written as RTF: the special characters escaped, letters beyond ASCII as Unicode escapes.</summary>
    internal class RtfText
    {
        /// <summary>
        /// Holds only the body; ToString wraps the body in the RTF header each time it is called.
        /// </summary>
        private readonly StringBuilder body = new StringBuilder();

        public RtfText Bold(string text)
        {
            // The bold text sits in its own group, so the bold ends at the closing brace and does
            // not carry on into the text that follows.
            body.Append(@"{\b ").Append(Escape(text)).Append('}');
            return this;
        }

        public RtfText Line(string text)
        {
            // \par ends the paragraph. The appended newline only keeps the source readable, since
            // RTF readers ignore bare line breaks.
            body.Append(Escape(text)).Append(@"\par").AppendLine();
            return this;
        }

        /// <summary>
        /// Declares ANSI text with one font; \fs17 is in half-points, that is 8.5 pt.
        /// </summary>
        public override string ToString() => @"{\rtf1\ansi\deff0{\fonttbl{\f0 Microsoft Sans Serif;}}\f0\fs17 " + body + "}";

        private static string Escape(string text)
        {
            var escaped = new StringBuilder();
            foreach (var c in text ?? "")
            {
                // A backslash or a brace is an RTF control character, so it gets a backslash
                // before it. A newline becomes \line, a break inside the paragraph. Carriage
                // returns are dropped, so a CRLF pair gives one break.
                if (c == '\\' || c == '{' || c == '}')
                    escaped.Append('\\').Append(c);
                else if (c == '\n')
                    escaped.Append(@"\line ");
                else if (c == '\r')
                    continue;
                else if (c > 127)
                    escaped.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }
    }

    /// <summary>The story of a failed job in RTF, with a link to the help page about it where there is one.</summary>
    public class ErrorInfoFormUserFriendly : Form
    {
        /// <summary>
        /// A browser is required even when no help link is shown. A null or empty helpLink, or a
        /// topic for which HelpTopics gives no URL, leaves the link out.
        /// </summary>
        public ErrorInfoFormUserFriendly(string rtfMessage, string helpLink, IBrowser browser)
        {
            if (browser == null) throw new ArgumentNullException(nameof(browser));
            Text = "Подробная информация об ошибке";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 360);
            var messageBox = new RichTextBox {Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = BorderStyle.None, BackColor = SystemColors.Window};
            // A null message shows an empty RTF document rather than assigning null.
            messageBox.Rtf = rtfMessage ?? new RtfText().ToString();
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(6)};
            var closeButton = new Button {Text = "Закрыть", DialogResult = DialogResult.OK, AutoSize = true};
            var copyButton = new Button {Text = "Копировать", AutoSize = true};
            // Copies the plain text the box shows, not the RTF. Passing true keeps the data on the
            // clipboard after the program exits.
            copyButton.Click += (sender, args) => Clipboard.SetDataObject(messageBox.Text, true);
            // With right-to-left flow the first control added sits at the right edge. Close ends
            // up rightmost, then Copy, then the help link to their left.
            buttons.Controls.AddRange(new Control[] {closeButton, copyButton});
            var helpUrl = string.IsNullOrEmpty(helpLink) ? null : HelpTopics.GetUrl(helpLink);
            if (helpUrl != null)
            {
                var helpLinkLabel = new LinkLabel {Text = "Справка", AutoSize = true, Padding = new Padding(0, 6, 0, 0)};
                helpLinkLabel.LinkClicked += (sender, args) => browser.TryOpen(helpUrl);
                buttons.Controls.Add(helpLinkLabel);
            }
            // The filling box is added before the bottom panel. Windows Forms docks the last
            // control in the collection first, so the panel takes the bottom and the box fills
            // what is left.
            Controls.Add(messageBox);
            Controls.Add(buttons);
            // Enter presses Close; its DialogResult closes the form when the form is shown
            // modally.
            AcceptButton = closeButton;
        }
    }
}
