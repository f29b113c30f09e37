/*
 * Shows a notice asking the user to update the crypto provider, built on NotificationFormBase. The
 * constructor stores the browser, sets the form's size and title, then fills the base form's
 * labels and adds description links. Clicking a description link, or the button relabelled as the
 * update action, opens a page through the browser. The description embeds the installed provider
 * version, read when the text is built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.FeatureNotificationForms
{
    public class CryptoProUpdateNotificationForm : NotificationFormBase
    {
        public CryptoProUpdateNotificationForm([NotNull] IBrowser browser)
        {
            // The null check runs before any layout or text setup, so a missing browser fails
            // before controls are touched.
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            InitializeComponent();
            SetFormText();
            ShowHideNotificationCheckBox = false;
        }

        protected override void descriptionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs eventArgs)
        {
            // The `as` cast yields null for non-string link data, so such links and empty strings
            // are ignored rather than opened.
            var linkData = eventArgs.Link.LinkData as string;
            if (!string.IsNullOrEmpty(linkData))
            {
                browser.TryOpen(linkData);
            }
        }

        /// <summary>
        /// The base close action is replaced by opening the diagnostics page, matching the button's
        /// update caption.
        /// </summary>
        protected override void OnCloseButtonAction()
        {
            browser.TryOpen(diagnosticsUrl);
        }

        private void SetFormText()
        {
            CaptionLabel.Text = "Обновите КриптоПро";

            DescriptionLinkLabel.Text = CreateDescriptionLabelText();
            // Each phrase passed to AddLink also appears in the description text, such as the
            // diagnostics address in the installation steps.
            DescriptionLinkLabel.AddLink(gostDescriptionSite, "https://support.example/faq/50/648");
            DescriptionLinkLabel.AddLink(diagnosticSite, diagnosticsUrl);
            DescriptionLinkLabel.AddLink(cryptoProSite, "https://cryptopro.ru/products/csp/downloads");

            // Clearing these leaves only the caption and the linked description with visible text.
            SubCaptionLabel.Text = "";
            DetailedDescriptionLabel.Text = "";
            CloseButton.Text = "Обновить";
        }

        private string CreateDescriptionLabelText()
        {
            var messageBuilder = new StringBuilder();
            messageBuilder.Append(
                "Контролирующие органы начали использовать сертификаты электронной подписи ГОСТ Р 34.10-2012. ");
            messageBuilder.Append("Ваша версия КриптоПро '" + CryptoProVersion +
                                  "' не поддерживает работу с сертификатами этого ГОСТа. ");
            messageBuilder.Append(
                "Поэтому при отправке документов в такие контролирующие органы и при получении от них ответов могут возникать ошибки, связанные с шифрованием и проверкой подписей.");
            messageBuilder.AppendLine();
            messageBuilder.AppendLine();
            messageBuilder.AppendLine("Вам необходимо обновить КриптоПро до версии 4.0 или выше. Для этого:");
            messageBuilder.AppendLine("Перейдите по адресу diagnostics.example/kelite, пройдите проверку системы и нажмите «Установить».");
            messageBuilder.AppendLine("Либо скачайте и установите дистрибутив КриптоПро с официального сайта компании «Крипто-Про», заполнив форму регистрации.");
            return messageBuilder.ToString();
        }

        /// <summary>
        /// Builds a new UserEnvironment on each read, so the version reflects the environment at
        /// the moment the text is built.
        /// </summary>
        private string CryptoProVersion => new UserEnvironment().CryptoProviderVersion.ToString();

        protected override void Dispose(bool disposing)
        {
            // The layout code never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize =new Size(624, 231);
            Name = "CryptoProUpdateNotificationForm";
            Text = "Обновите КриптоПро";
            ResumeLayout(false);
            PerformLayout();
        }

        private readonly IBrowser browser;
        private const string diagnosticsUrl = "https://diagnostics.example/kelite";
        private const string gostDescriptionSite = "ГОСТ Р 34.10-2012";
        /// <summary>
        /// This is the visible link phrase for the same address that diagnosticsUrl opens.
        /// </summary>
        private const string diagnosticSite = "diagnostics.example/kelite";
        private const string cryptoProSite = "официального сайта";
        private IContainer components;
    }
}
