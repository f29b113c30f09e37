/*
 * Works out the banner style and message shown for an IDC that implements IFns534SubmissionDC.
 * GetDescriptionForDC casts the item and, through a switch on its status, picks a style and
 * message. For the three check-done statuses, the message instead comes from a static two-level
 * table, keyed first by the provider protocol's check result and then by the warrant protocol's
 * check result. An archived item gets an archive line put in front of whatever text was chosen,
 * whatever its type.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using static TelnoVik.LIT.ReportsSender.Views.BannerView;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
    public class BannerViewFns534SubmissionDCPresentation : BannerViewPresentation
    {
        /// <summary>
        /// helplink is always null here. An item that is not IFns534SubmissionDC gets empty text
        /// and the neutral style. dc itself must not be null, because dc.IsArchived is read on the
        /// original reference even when the cast fails.
        /// </summary>
        public override void GetDescriptionForDC(IDC dc, out Style style, out string text, out string helplink)
        {
            helplink = null;

            var submissionDc = dc as IFns534SubmissionDC;

            if(submissionDc != null)
                GetDescription(submissionDc, out style, out text);
            else
            {
                text = string.Empty;
                style = Style.NeutralStyle;
            }

            // The archive line is added after the status text is chosen, so it always comes first,
            // followed by a line break. An archived item of another type shows only this line.
            if(dc.IsArchived)
                text = "Представление находится в архиве.\n" + text;
        }

        protected override string DCName
        {
            get { return "представление"; }
        }

        /// <summary>
        /// Each status value has its own case, and any other value throws
        /// ArgumentOutOfRangeException. A new member added to Fns534SubmissionDCStatus therefore
        /// needs a case here, or the banner throws for items in that status.
        /// </summary>
        private void GetDescription(IFns534SubmissionDC submissionDc, out Style style, out string text)
        {
            switch (submissionDc.Status)
            {
            case Fns534SubmissionDCStatus.CreatedDC:
                style = Style.NeutralStyle;
                text = "Перед отправкой проверьте это представление (нажмите на кнопку «Проверить»).";
                break;
            case Fns534SubmissionDCStatus.CheckRequested:
                style = Style.NeutralStyle;
                text = "Представление проверяется.\nЧтобы получить результат проверки, нажмите на кнопку «Отправить и получить». " +
                       "Если он не загрузится, значит процесс проверки еще не завершен.";
                break;
            // The three check-done cases share one text lookup and differ only in style. The style
            // follows the status, while the text follows the protocol check results, so the two
            // come from different sources.
            case Fns534SubmissionDCStatus.CheckDone_Error:
                style = Style.ErrorStyle;
                text = GetCheckProblemDescription(submissionDc);
                break;
            case Fns534SubmissionDCStatus.CheckDone_Warning:
                style = Style.WarningStyle;
                text = GetCheckProblemDescription(submissionDc);
                break;
            case Fns534SubmissionDCStatus.CheckDone_Ok:
                style = Style.OKStyle;
                text = GetCheckProblemDescription(submissionDc);
                break;
            case Fns534SubmissionDCStatus.Sent:
                style = Style.OKStyle;
                text = "Представление отправлено в инспекцию. Документ «Подтверждение даты отправки» подтверждает факт и " +
                       "время отправки представления в инспекцию.";
                break;
            case Fns534SubmissionDCStatus.ReceiptReceived:
                style = Style.OKStyle;
                text = "Представление получено инспекцией.";
                break;
            case Fns534SubmissionDCStatus.ErrorOnReceipt:
                style = Style.ErrorStyle;
                text = "При получении представления в приемном комплексе инспекции произошла ошибка. " +
                       "Подробная информация содержится в документе «Сообщение об ошибке».";
                break;
            case Fns534SubmissionDCStatus.ResultPositive:
                style = Style.OKStyle;
                text = "Представление принято. Передача представления завершена.";
                break;
            case Fns534SubmissionDCStatus.ResultNegative:
                text = "Представление не принято. " +
                       "Подробная информация содержится в документе «Уведомление об отказе». Передача представления завершена.";
                style = Style.ErrorStyle;
                break;
            default:
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// While ProviderProtocol is null the text is empty, even though the style from the status
        /// still applies. A missing warrant protocol counts as Ok, so the submission result alone
        /// picks the message. For example, submission Warning with no warrant protocol gives
        /// map[Warning][Ok], the warnings message that points only to the special operator's check
        /// result.
        /// </summary>
        private static string GetCheckProblemDescription(IFns534SubmissionDC dc)
        {
            if (dc.ProviderProtocol is null)
            {
                return string.Empty;
            }

            var warrantCheckResult = dc.WarrantProviderProtocol?.CheckResult ?? KELiteCheckResult.Ok;
            var submissionCheckResult = dc.ProviderProtocol.CheckResult;

            // Both levels of the table hold exactly Ok, Warning and Error. A check result outside
            // those three would make the indexer throw KeyNotFoundException.
            return checkResultDescriptionMap[submissionCheckResult][warrantCheckResult];
        }

        /// <summary>
        /// The outer key is the submission (provider protocol) result and the inner key is the
        /// warrant result. Each message names which check-result documents to look at. Any Error on
        /// either side yields a message saying the submission cannot be sent. Ok/Ok is the only
        /// pair that says the submission is fully correct. Warning/Error and Error/Warning share
        /// the same text.
        /// </summary>
        private static IDictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>> CheckResultDescriptionMap()
        {
            return new Dictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>>
                       {
                           {
                               KELiteCheckResult.Ok, new Dictionary<KELiteCheckResult, string>
                                                         {
                                                             {KELiteCheckResult.Ok, "Представление полностью корректное, его можно отправить."},
                                                             {
                                                                 KELiteCheckResult.Warning,
                                                                 "При проверке обнаружены предупреждения (см. «Результат проверки доверенности»).\n" +
                                                                 "Если предупреждения несущественны, отправьте представление."
                                                             },
                                                             {
                                                                 KELiteCheckResult.Error,
                                                                 "При проверке обнаружены ошибки (см. «Результат проверки доверенности»).\nПредставление нельзя отправить."
                                                             }
                                                         }
                           },
                           {
                               KELiteCheckResult.Warning, new Dictionary<KELiteCheckResult, string>
                                                              {
                                                                  {
                                                                      KELiteCheckResult.Ok,
                                                                      "При проверке обнаружены предупреждения (см. «Результат проверки спецоператора»).\n" +
                                                                      "Если предупреждения несущественны, отправьте представление."
                                                                  },
                                                                  {
                                                                      KELiteCheckResult.Warning,
                                                                      "При проверке обнаружены предупреждения (см. «Результат проверки спецоператора» и «Результат проверки доверенности»).\n" +
                                                                      "Если предупреждения несущественны, отправьте представление."
                                                                  },
                                                                  {
                                                                      KELiteCheckResult.Error,
                                                                      "При проверке обнаружены ошибки и предупреждения (см. «Результат проверки спецоператора» и «Результат проверки доверенности»).\n" +
                                                                      "Представление нельзя отправить."
                                                                  }
                                                              }
                           },
                           {
                               KELiteCheckResult.Error, new Dictionary<KELiteCheckResult, string>
                                                            {
                                                                {
                                                                    KELiteCheckResult.Ok,
                                                                    "При проверке обнаружены ошибки (см. «Результат проверки спецоператора»).\nПредставление нельзя отправить."
                                                                },
                                                                {
                                                                    KELiteCheckResult.Warning,
                                                                    "При проверке обнаружены ошибки и предупреждения (см. «Результат проверки спецоператора» и «Результат проверки доверенности»).\n" +
                                                                    "Представление нельзя отправить."
                                                                },
                                                                {
                                                                    KELiteCheckResult.Error,
                                                                    "При проверке обнаружены ошибки (см. «Результат проверки спецоператора» и «Результат проверки доверенности»).\n" +
                                                                    "Представление нельзя отправить."
                                                                }
                                                            }
                           }
                       };
        }

        /// <summary>
        /// Built once when the type is initialised and shared by all instances. The table is only
        /// read after that, by GetCheckProblemDescription.
        /// </summary>
        private static readonly IDictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>> checkResultDescriptionMap = CheckResultDescriptionMap();
    }
}
