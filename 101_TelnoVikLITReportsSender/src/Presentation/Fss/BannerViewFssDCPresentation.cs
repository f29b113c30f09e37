/*
 * Chooses the banner colour style and message shown for an FSS document circulation, based on its
 * status. The default constructor supplies a concrete reference-info provider, while the other
 * constructor accepts any provider and rejects null. Only the Error and Warning messages call the
 * provider, splicing its text into the sentence. Every other listed status uses fixed text, and an
 * unlisted status throws.
 */
#region

using System;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.ReportsSender.Views;

#endregion

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    internal class BannerViewFssDCPresentation : BannerViewPresentation
    {
        public BannerViewFssDCPresentation()
            : this(new CheckDocumentsReferenceInfoProvider())
        {
        }

        /// <summary>
        /// The provider is stored once and consulted on each banner request for Error or Warning
        /// circulations. A null argument throws ArgumentNullException at construction, so a missing
        /// provider does not surface later as a null reference.
        /// </summary>
        public BannerViewFssDCPresentation([NotNull] ICheckDocumentsReferenceInfoProvider checkDocumentsReferenceInfoProvider)
        {
            if(checkDocumentsReferenceInfoProvider == null)
                throw new ArgumentNullException("checkDocumentsReferenceInfoProvider");
            this.checkDocumentsReferenceInfoProvider = checkDocumentsReferenceInfoProvider;
        }

        /// <summary>
        /// The help link is always null here. Casting to IFssDC throws InvalidCastException if a
        /// circulation of another type is passed. Each listed case assigns both style and text,
        /// which the compiler requires of out parameters before the method returns.
        /// </summary>
        public override void GetDescriptionForDC(IDC dc, out BannerView.Style style, out string text, out string helplink)
        {
            helplink = null;
            var iDC = (IFssDC)dc;
            switch(iDC.Status)
            {
            case FssDCStatus.Prepared:
                style = BannerView.Style.NeutralStyle;
                text = "Перед отправкой проверьте отчет (нажмите кнопку «Проверить»).";
                break;
            case FssDCStatus.Error:
                style = BannerView.Style.ErrorStyle;
                // The provider's result fills the "{0}" placeholder at the end of the sentence
                // "details are contained {0}." It must therefore return a phrase that completes
                // that sentence grammatically.
                text = string.Format("При проверке обнаружены ошибки. Подробная информация содержится {0}.", checkDocumentsReferenceInfoProvider.Get(dc));
                break;
            case FssDCStatus.Warning:
                style = BannerView.Style.WarningStyle;
                text = string.Format("Отчет готов к отправке, но есть замечания. Подробная информация содержится {0}.", checkDocumentsReferenceInfoProvider.Get(dc));
                break;
            case FssDCStatus.Ok:
                style = BannerView.Style.OKStyle;
                text = "Отчет проверен и готов к отправке. Для отправки нажмите кнопку «Отправить».";
                break;
            case FssDCStatus.Sent:
                style = BannerView.Style.OKStyle;
                text = "Отчет отправлен в фонд.";
                break;
            case FssDCStatus.Delivered:
                style = BannerView.Style.OKStyle;
                text = "Отчет доставлен в фонд.";
                break;
            // NotDelivered points the user at the error-message document by fixed text instead of
            // asking the provider.
            case FssDCStatus.NotDelivered:
                style = BannerView.Style.ErrorStyle;
                text = "Отчет не доставлен в фонд из-за ошибки. Подробная информация содержится в документе \"Сообщение об ошибке\".";
                break;
            case FssDCStatus.Accepted:
                style = BannerView.Style.OKStyle;
                text = "Отчет принят фондом.";
                break;
            case FssDCStatus.NotAccepted:
                style = BannerView.Style.ErrorStyle;
                text = "Отчет не принят фондом.";
                break;
            // The exception names "Status" as the parameter and includes the unexpected value in
            // its message.
            default:
                throw new ArgumentException(string.Format("Неизвестный статус документооборота ФСС: '{0}'", iDC.Status), "Status");
            }
        }

        /// <summary>
        /// Overrides the base class's name for the circulation with the lowercase Russian word for
        /// "report".
        /// </summary>
        protected override string DCName { get { return "отчет"; } }

        private readonly ICheckDocumentsReferenceInfoProvider checkDocumentsReferenceInfoProvider;
    }
}
