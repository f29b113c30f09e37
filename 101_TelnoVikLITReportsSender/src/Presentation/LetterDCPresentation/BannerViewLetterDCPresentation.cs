/*
 * Chooses the banner text for a letter circulation from its UI status, always with the neutral
 * style and no help link.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal class BannerViewLetterDCPresentation : BannerViewPresentation
    {
        public override void GetDescriptionForDC(IDC dc, out BannerView.Style style, out string text, out string helplink)
        {
            // Both out parameters are assigned before the first return, so each status branch only
            // has to set the text.
            helplink = null;
            style = BannerView.Style.NeutralStyle;
            // The cast runs before the status checks, so a circulation that is not a letter throws
            // even for statuses that never read it.
            var letterDc = (ILetterDCBase)dc;
            var status = dc.UIStatus;

            if (status == LetterDCStatuses.NotSended)
            {
                text = "Письмо не отправлено. Для отправки нажмите кнопку «Отправить и получить».";
                return;
            }

            if (status == LetterDCStatuses.Sended)
            {
                text = "Письмо отправлено.";
                return;
            }

            if (status == LetterDCStatuses.Incoming)
            {
                // An incoming retroconversion letter that has an acknowledgement document reads
                // "Входящее письмо на ретроконверсию с подтверждением получения.". With neither,
                // it is just "Входящее письмо.".
                string theme = letterDc.LetterDocument.IsRetroconversion ? " на ретроконверсию" : string.Empty;
                string requestedAcknowledge = letterDc.FindDocument<PfrLetterAcknowledgementDocument>() != null ? " с подтверждением получения" : string.Empty;
                text = "Входящее письмо" + theme + requestedAcknowledge + ".";
                return;
            }

            if (status == LetterDCStatuses.NewsLetter)
            {
                text = "Рассылка";
                return;
            }

            // Any status other than the four above ends in an ApplicationException that names the
            // status.
            throw new System.ApplicationException(string.Format("Неизвестный статус документооборота: {0}.", status));
        }

        protected override string DCName
        {
            get { return "письмо"; }
        }
    }
}
