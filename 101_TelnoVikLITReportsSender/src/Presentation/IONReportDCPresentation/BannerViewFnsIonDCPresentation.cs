/*
 * Builds the banner for an ION request circulation: a style, a message and no help link. The style
 * always comes from the styles table, keyed by status. For the Error, Checking and Checked
 * statuses, the message comes from a two-level table that combines two results: the request's
 * protocol check and the warrant protocol check. Every other status takes a fixed message from the
 * texts table. When the request's protocol is absent, its result is derived from the status.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    /// <summary>
    /// GetDescriptionForDC casts the incoming IDC to IFnsIonDC, so passing any other circulation
    /// kind throws InvalidCastException.
    /// </summary>
    internal class BannerViewFnsIonDCPresentation : BannerViewPresentation
    {
        /// <summary>
        /// Получить текст и картинку для DC
        /// </summary>
        public override void GetDescriptionForDC(IDC dc, out BannerView.Style style, out string text, out string helplink)
        {
            helplink = null;
            var fnsIonDC = (IFnsIonDC)dc;
            // This lookup runs before the switch, so every status that reaches here needs an entry
            // in styles, including the three check statuses that texts lacks; a missing key throws
            // KeyNotFoundException.
            style = styles[fnsIonDC.Status];
            switch (fnsIonDC.Status)
            {
            // Example: Checking with no ProviderProtocol and a warrant result of Error selects
            // map[Warning][Error], the "cannot send" text, while the style stays WarningStyle.
            case FnsIonDCStatus.Error:
            case FnsIonDCStatus.Checking:
            case FnsIonDCStatus.Checked:
                text = GetCheckProblemDescription(fnsIonDC);
                break;
            default:
                // Statuses outside the three cases above must be keys of texts, or the indexer
                // throws.
                text = texts[fnsIonDC.Status];
                break;
            }
        }

        /// <summary>
        /// Overrides the base class's DCName with the same noun that opens the request messages
        /// below.
        /// </summary>
        protected override string DCName => "запрос";

        /// <summary>
        /// The request result picks the row of checkResultDescriptionMap and the warrant result
        /// picks the column, so the message covers both checks at once.
        /// </summary>
        private static string GetCheckProblemDescription(IFnsIonDC dc)
        {
            var warrantProviderProtocol = dc.WarrantProviderProtocol;
            var providerProtocolForHuman = dc.ProviderProtocol;
            // A missing warrant protocol counts as Ok, so the message then speaks only about the
            // request, for example row Error with column Ok.
            var warrantChecksResult = warrantProviderProtocol != null
                                          ? warrantProviderProtocol.CheckResult
                                          : KELiteCheckResult.Ok;
            // Only without a provider protocol is the status itself turned into a check result.
            var humanResultStatus = providerProtocolForHuman != null
                                        ? providerProtocolForHuman.CheckResult
                                        : ConvertStatusToCheckResult(dc.Status);
            // Both indexers throw KeyNotFoundException for a result that has no row or column;
            // each axis lists Ok, Warning and Error.
            return checkResultDescriptionMap[humanResultStatus][warrantChecksResult];
        }

        /// <summary>
        /// Checked and any other status fall through to Ok. A Checked request without a protocol
        /// therefore reads as fully correct unless the warrant result says otherwise.
        /// </summary>
        private static KELiteCheckResult ConvertStatusToCheckResult([NotNull] FnsIonDCStatus status)
        {
            switch (status)
            {
            case FnsIonDCStatus.Error:
                return KELiteCheckResult.Error;
            case FnsIonDCStatus.Checking:
                return KELiteCheckResult.Warning;
            default:
                return KELiteCheckResult.Ok;
            }
        }

        /// <summary>
        /// Fixed messages for statuses outside the three check cases; DeliveredToInspection and
        /// InstectionRenounced share one text.
        /// </summary>
        private readonly IDictionary<FnsIonDCStatus, string> texts = new Dictionary<FnsIonDCStatus, string>
            {
                {FnsIonDCStatus.Prepared, "Перед отправкой проверьте этот запрос (нажмите на кнопку «Проверить»)."},
                {FnsIonDCStatus.Sent, "Запрос отправлен."},
                {FnsIonDCStatus.DeliveredToService, "Запрос получен инспекцией."},
                {FnsIonDCStatus.NotProcessedByService, "Запрос не обработан в инспекции. Подробная информация содержится в документе «Сообщение об ошибке». Передача запроса завершена."},
                {FnsIonDCStatus.DeliveredToInspection, "Запрос получен инспекцией и находится на стадии обработки."},
                {FnsIonDCStatus.InstectionRenounced, "Запрос получен инспекцией и находится на стадии обработки."},
                {FnsIonDCStatus.InstectionReceipt, "Запрос не обработан в инспекции. Подробная информация содержится в документе «Уведомление об отказе». Передача запроса завершена."},
                {FnsIonDCStatus.InspectionResponse, "Получен ответ на запрос."},
                {FnsIonDCStatus.InspectionResponseReceipt, "Запрос не обработан в инспекции. Подробная информация содержится в документе «Отказ в предоставлении сведений». Передача запроса завершена."},
            };

        /// <summary>
        /// This is the only table consulted for style, including for the check statuses whose text
        /// comes from checkResultDescriptionMap. Checked always shows OKStyle even when the
        /// combined text says the request cannot be sent.
        /// </summary>
        private readonly IDictionary<FnsIonDCStatus, BannerView.Style> styles = new Dictionary<FnsIonDCStatus, BannerView.Style>
            {
                {FnsIonDCStatus.Prepared, BannerView.Style.NeutralStyle},
                {FnsIonDCStatus.Error, BannerView.Style.ErrorStyle},
                {FnsIonDCStatus.Checking, BannerView.Style.WarningStyle},
                {FnsIonDCStatus.Checked, BannerView.Style.OKStyle},
                {FnsIonDCStatus.Sent, BannerView.Style.OKStyle},
                {FnsIonDCStatus.DeliveredToService, BannerView.Style.OKStyle},
                {FnsIonDCStatus.NotProcessedByService, BannerView.Style.ErrorStyle},
                {FnsIonDCStatus.DeliveredToInspection, BannerView.Style.NeutralStyle},
                {FnsIonDCStatus.InstectionRenounced, BannerView.Style.NeutralStyle},
                {FnsIonDCStatus.InstectionReceipt, BannerView.Style.ErrorStyle},
                {FnsIonDCStatus.InspectionResponse, BannerView.Style.OKStyle},
                {FnsIonDCStatus.InspectionResponseReceipt, BannerView.Style.ErrorStyle},
            };

        // checkStatus описывает результат проверки спецоператора, правовые статусы
        // warrantCheckStatus описывают результат проверки доверенности
        private static readonly IDictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>> checkResultDescriptionMap = 
            new Dictionary<KELiteCheckResult, IDictionary <KELiteCheckResult, string >>
            {
                { KELiteCheckResult.Ok,
                        new Dictionary <KELiteCheckResult, string>{
                            {KELiteCheckResult.Ok, "Запрос полностью корректный, его можно отправить."},
                            {KELiteCheckResult.Warning, "Доверенность с предупреждениями (см. \"Результат проверки доверенности\").\n" +
                                "Если предупреждения несущественны, отправьте запрос."},
                            {KELiteCheckResult.Error, "Запрос нельзя отправить.\n" +
                                "Доверенность содержит ошибки (см. \"Результат проверки доверенности\")."}
                        }
                },
                { KELiteCheckResult.Warning,
                        new Dictionary <KELiteCheckResult, string>{
                            {KELiteCheckResult.Ok, "Запрос с предупреждениями (см. \"Результат проверки спецоператора\").\n" +
                                "Если предупреждения несущественны, отправьте запрос."},
                            {KELiteCheckResult.Warning, "Запрос и доверенность с предупреждениями (см. \"Результат проверки спецоператора\" и \"Результат проверки доверенности\").\n" +
                                "Если предупреждения несущественны, отправьте запрос."},
                            {KELiteCheckResult.Error, "Запрос нельзя отправить.\n" +
                                "Запрос с предупреждениями (см. \"Результат проверки спецоператора\"), а доверенность содержит ошибки (см. \"Результат проверки доверенности\")."}
                        }
                },
                { KELiteCheckResult.Error,
                        new Dictionary <KELiteCheckResult, string>{
                            {KELiteCheckResult.Ok, "Запрос нельзя отправить.\n" +
                                "Запрос содержит ошибки (см. \"Результат проверки спецоператора\")."},
                            {KELiteCheckResult.Warning, "Запрос нельзя отправить.\n" +
                                "Запрос содержит ошибки (см. \"Результат проверки спецоператора\"), а доверенность с предупреждениями (см. \"Результат проверки доверенности\")."},
                            {KELiteCheckResult.Error, "Запрос нельзя отправить.\n" +
                                "Запрос и доверенность содержат ошибки (см. \"Результат проверки спецоператора\" и \"Результат проверки доверенности\")."}
                        }
                }
        };
    }
}
