/*
 * Declares two filters for PFR report search, and both the standard and advanced views use them.
 * PfrFormNameFilter filters on the bunch-document form name, case-insensitively. It offers a fixed
 * set of names, and each name maps to one or more stored form-name values. PfrReportDCStatusFilter
 * groups report statuses into a tree of named choices and filters on the report status field.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.PfrReport
{
	public class PfrFormNameFilter : TextFilter
	{
		public PfrFormNameFilter(ComboBox comboBox)
			: base(comboBox, GetAliases(), "любая", LikeCase.Insensitive, LikeMode.Normal, PFRBunchDocument.FormNameField)
		{
		}

		/// <summary>
		/// Each key is a name the user can pick, and its array lists the form-name values or
		/// patterns that choice stands for. A fresh dictionary is built on each constructor call.
		/// </summary>
		private static System.Collections.Generic.IDictionary<string, string[]> GetAliases()
		{
			var aliases = new System.Collections.Generic.Dictionary<string, string[]>();
			aliases["АДВ"] = new [] { "АДВ*" };
			aliases["СЗВ"] = new [] { "СЗВ*" };
			aliases["РСВ"] = new [] { "РСВ*" };
			aliases["РВ"] = new [] { "РВ*" };
			aliases["СПВ"] = new [] { "СПВ*" };
			// One choice spans several stored names, both long and short forms, so picking "ЗПФ"
			// is tied to all five values listed.
			aliases["ЗПФ"] = new[] { "ЗАЯВЛЕНИЕ_О_ВЫБОРЕ_НПФ", "ЗАЯВЛЕНИЕ_О_СМЕНЕ_НПФ", "ЗАЯВЛЕНИЕ_О_ПЕРЕХОДЕ_ИЗ_НПФ", "ЗПФ", "ЗНПФ" };
			aliases["ДСВ"] = new[] { "ЗАЯВЛЕНИЕ_О_ДОБРОВОЛЬНОМ_ВСТУПЛЕНИИ_В_ПРАВООТНОШЕНИЯ_В_ЦЕЛЯХ_УПЛАТЫ_ДСВ", "ДСВ-1" };
			aliases["ЗВУК"] = new[] { "ЗАЯВЛЕНИЕ_О_ВЫБОРЕ_УК", "ЗВУК" };
			aliases["Реестр ДСВ"] = new[] { "РЕЕСТР_ДСВ_РАБОТОДАТЕЛЬ", "ДСВ-3" };
			aliases["ОДВ"] = new[] { "ОДВ*" };
			return aliases;
		}
	}

	/// <summary>
	/// The generic argument fixes the combo box to ComboBoxPfrReportDCStatus, which supplies the
	/// PFRReportDCStatus items.
	/// </summary>
	internal class PfrReportDCStatusFilter : EnumFilter<PFRReportDCStatus>
	{
		public PfrReportDCStatusFilter(ComboBoxPfrReportDCStatus comboBox)
			: base(comboBox, "любой", PFRReportDC.StatusField)
		{
		}

		/// <summary>
		/// The tree has three top-level groups with named leaves. "Отправленные" is the only leaf
		/// that holds two statuses (IsSending and Sent). Build turns the tree into a dictionary
		/// from a name to its set of statuses.
		/// </summary>
		protected override System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<PFRReportDCStatus>> CreateFilterDescriptors()
		{
			return Inset.RootDescriptor(
				Inset.Descriptor(
					"Неотправленные",
					Inset.Descriptor("Непроверенные", PFRReportDCStatus.NotChecked),
					Inset.Descriptor("Проверяются", PFRReportDCStatus.IsChecking),
					Inset.Descriptor("С ошибками", PFRReportDCStatus.HasErrors),
					Inset.Descriptor("С предупреждениями", PFRReportDCStatus.HasWarnings),
					Inset.Descriptor("Полностью корректные", PFRReportDCStatus.Correct)),
				Inset.Descriptor(
					"Переданные",
					Inset.Descriptor("Отправленные", PFRReportDCStatus.IsSending, PFRReportDCStatus.Sent),
					Inset.Descriptor("Полученные", PFRReportDCStatus.Received)),
				Inset.Descriptor(
					"Обработанные",
					Inset.Descriptor("Принятые", PFRReportDCStatus.Recognized),
					Inset.Descriptor("Непринятые", PFRReportDCStatus.CannotRecognize))).Build();
		}
	}
}
