/*
 * Builds the banner for a selected tax report circulation, where the report status picks a colour
 * style and a user message. For the three provider-check statuses, the message comes from a fixed
 * table indexed by the provider check result and, for Fns534 reports, the warrant check result.
 * Circulations that are not FNS reports get an empty neutral banner. Archived ones get an archive
 * notice placed before the text in every case.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
	internal class BannerViewMNSReportDCPresentation : BannerViewPresentation
	{
		protected override string DCName { get { return "отчет"; } }

		public override void GetDescriptionForDC([NotNull]IDC dc, out BannerView.Style style, out string text, out string helplink)
		{
			// No help link is offered for any report state.
			helplink = null;
			if (dc is IFnsReportDC)
				GetDescription((IFnsReportDC)dc, out style, out text);
			else
			{
				text = string.Empty;
				style = BannerView.Style.NeutralStyle;
			}
			// This runs after either branch, so an archived circulation of any type gets at least
			// the archive line, even when the status text is empty.
			if (dc.IsArchived)
				text = "Отчет находится в архиве.\n" + text;
		}

		private static void GetDescription(IFnsReportDC dc, out BannerView.Style style, out string text)
		{
			// Each case sets both out values. Statuses not listed fall through to the neutral
			// empty default.
			switch (dc.Fns534Status)
			{
			case Fns534ReportDCStatus.New:
				// A new report is neutral, and its message asks the user to run the check before
				// sending.
				style = BannerView.Style.NeutralStyle;
				text = "Перед отправкой проверьте этот отчет (нажмите на кнопку «Проверить»).";
				break;
			case Fns534ReportDCStatus.Checking:
				style = BannerView.Style.NeutralStyle;
				text = "Отчет проверяется.\n" +
				       "Чтобы получить результат проверки, нажмите на кнопку «Отправить и получить». Если он не загрузится, значит процесс проверки еще не завершен.";
				break;
			// The three Provider statuses differ only in style. The wording comes from
			// GetCheckProblemDescription, so it follows the protocol results rather than the
			// status.
			case Fns534ReportDCStatus.ProviderError:
				style = BannerView.Style.ErrorStyle;
				text = GetCheckProblemDescription(dc);
				break;
			case Fns534ReportDCStatus.ProviderWarning:
				style = BannerView.Style.WarningStyle;
				text = GetCheckProblemDescription(dc);
				break;
			case Fns534ReportDCStatus.ProviderOk:
				style = BannerView.Style.OKStyle;
				text = GetCheckProblemDescription(dc);
				break;
			case Fns534ReportDCStatus.Sent:
				style = BannerView.Style.OKStyle;
				text = "Отчет отправлен в инспекцию. Документ «Подтверждение даты отправки» подтверждает факт и время отправки отчета в инспекцию.";
				break;
			case Fns534ReportDCStatus.InspectionMessageReceived:
				style = BannerView.Style.OKStyle;
				text = "Отчет получен инспекцией.";
				break;
			case Fns534ReportDCStatus.InspectionErrorReceived:
				style = BannerView.Style.ErrorStyle;
				text = "При получении отчета в приемном комплексе инспекции произошла ошибка. Подробная информация содержится в документе «Сообщение об ошибке».";
				break;
			case Fns534ReportDCStatus.InspectionCheckingReceived:
				style = BannerView.Style.OKStyle;
				text = "Отчет получен и проверяется в инспекции.";
				break;
			case Fns534ReportDCStatus.InspectionRejectReceived:
				style = BannerView.Style.ErrorStyle;
				text = "Отчет не принят. Подробная информация содержится в документе «Уведомление об отказе». Передача отчета завершена.";
				break;
			case Fns534ReportDCStatus.InspectionOkReceived:
				style = BannerView.Style.OKStyle;
				text = "Отчет принят. Передача отчета завершена.";
				break;
			case Fns534ReportDCStatus.InspectionWarningReceived:
				style = BannerView.Style.WarningStyle;
				text = "Отчет принят условно: требуются уточнения. Передача отчета завершена.";
				break;
			// Neutral style because the status alone does not say whether the report was accepted;
			// the message points to the protocol document instead.
			case Fns534ReportDCStatus.InspectionProtocolReceived:
				text = "Информация о том, принят отчет или нет, содержится в документе «Протокол приема 2-НДФЛ». Передача отчета завершена.";
				style = BannerView.Style.NeutralStyle;
				break;
			default:
				text = string.Empty;
				style = BannerView.Style.NeutralStyle;
				break;
			}
		}

		private static string GetCheckProblemDescription(IFnsReportDC dc)
		{
			// Without a provider protocol there is nothing to describe, so the banner text is
			// empty.
			IProviderProtocol providerProtocol = dc.ProviderProtocol;
			if (providerProtocol == null)
				return string.Empty;
			IFns534ReportDC fns534ReportDC = dc as IFns534ReportDC;
			// Only Fns534 reports carry a warrant protocol. For other reports, or when it is
			// absent, the warrant result counts as CheckOk. Example: a provider result of
			// CheckWarning with no warrant protocol reads table[CheckWarning][CheckOk], whose text
			// names only the provider check result.
			IProviderProtocol warrantProviderProtocol = fns534ReportDC == null ? null : fns534ReportDC.WarrantProviderProtocol;
			KELiteCheckResult warrantCheckResult = warrantProviderProtocol == null ? KELiteCheckResult.CheckOk : warrantProviderProtocol.CheckResult;
			KELiteCheckResult providerCheckResult = providerProtocol.CheckResult;
			// Only CheckOk, CheckWarning and CheckError are keys at either level. Any other result
			// makes the indexer throw KeyNotFoundException.
			return checkResultDescriptionMap[providerCheckResult][warrantCheckResult];
		}

		/// <summary>
		/// Built once when the type is initialized and shared by all instances; after that it is
		/// only read.
		/// </summary>
		private static readonly IDictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>> checkResultDescriptionMap = CheckResultDescriptionMap();

		/// <summary>
		/// The outer key is the provider check result and the inner key the warrant check result.
		/// Each text names the check-result documents that hold the findings and says whether the
		/// report may be sent.
		/// </summary>
		private static IDictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>> CheckResultDescriptionMap()
		{
			IDictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>> result = new Dictionary<KELiteCheckResult, IDictionary<KELiteCheckResult, string>>();

			result[KELiteCheckResult.CheckOk] = new Dictionary<KELiteCheckResult, string>();
			result[KELiteCheckResult.CheckOk][KELiteCheckResult.CheckOk] = "Отчет полностью корректный, его можно отправить.";
			result[KELiteCheckResult.CheckOk][KELiteCheckResult.CheckWarning] = "При проверке обнаружены предупреждения (см. «Результат проверки доверенности»).\n" +
			                                                                    "Если предупреждения несущественны, отправьте отчет.";
			result[KELiteCheckResult.CheckOk][KELiteCheckResult.CheckError] = "При проверке обнаружены ошибки (см. «Результат проверки доверенности»).\n" +
			                                                                  "Отчет нельзя отправить.";

			result[KELiteCheckResult.CheckWarning] = new Dictionary<KELiteCheckResult, string>();
			result[KELiteCheckResult.CheckWarning][KELiteCheckResult.CheckOk] = "При проверке обнаружены предупреждения (см. «Результат проверки спецоператора»).\n" +
			                                                                    "Если предупреждения несущественны, отправьте отчет.";
			result[KELiteCheckResult.CheckWarning][KELiteCheckResult.CheckWarning] =
				"При проверке обнаружены предупреждения (см. «Результат проверки спецоператора» и «Результат проверки доверенности»).\n" +
				"Если предупреждения несущественны, отправьте отчет.";
			result[KELiteCheckResult.CheckWarning][KELiteCheckResult.CheckError] =
				"При проверке обнаружены ошибки и предупреждения (см. «Результат проверки спецоператора» и «Результат проверки доверенности»).\n" +
				"Отчет нельзя отправить.";

			result[KELiteCheckResult.CheckError] = new Dictionary<KELiteCheckResult, string>();
			result[KELiteCheckResult.CheckError][KELiteCheckResult.CheckOk] = "При проверке обнаружены ошибки (см. «Результат проверки спецоператора»).\n"
			                                                                  + "Отчет нельзя отправить.";
			// Error plus warning reuses the warning-plus-error text, since both combinations
			// report errors and warnings across both results.
			result[KELiteCheckResult.CheckError][KELiteCheckResult.CheckWarning] = result[KELiteCheckResult.CheckWarning][KELiteCheckResult.CheckError];
			result[KELiteCheckResult.CheckError][KELiteCheckResult.CheckError] = "При проверке обнаружены ошибки (см. «Результат проверки спецоператора» и «Результат проверки доверенности»).\n"
			                                                                     + "Отчет нельзя отправить.";

			return result;
		}
	}
}
