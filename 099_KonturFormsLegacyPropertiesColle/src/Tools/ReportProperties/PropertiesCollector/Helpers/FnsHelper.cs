/*
 * Implements the Helper contract for forms whose period codes are two-digit numbers, with several
 * codes per kind of period. BuildPeriodDescription and InitPeriods map the same code groups (three
 * month ranges, half-year, nine months, four quarters) to text and to dates, so a code added to
 * one needs adding to the other. File-identifier parsing picks its regex by the form code returned
 * by IdHelperCore.GetGF. Period formatting from dates is passed on to PeriodHelper, and the form
 * code comes from the classification snapshot given to the constructor.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using Kontur.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
	#pragma warning disable 612
	public class FnsHelper : Helper
	{
		private readonly IClassificationSnapshot classificationSnapshot;

		public FnsHelper(IClassificationSnapshot classificationSnapshot)
		{
			this.classificationSnapshot = classificationSnapshot;
		}

		/// <summary>
		/// Shorter overload for callers that need only idPol, mriCode and correctFileName; the
		/// other outputs are discarded.
		/// </summary>
		public static void ParseIdFile(int gfv, string idFile, out string idPol, out string mriCode, out string correctFileName)
		{
			string _;
			string __;
			string ___;
			string ____;
			ParseIdFile(gfv, idFile, out _, out idPol, out mriCode, out correctFileName, out __, out ___, out ____);
		}

		public static void ParseIdFile(int gfv, string idFile, out string prefix, out string idPol, out string mriCode, out string correctFileName, out string senderInn, out string senderKpp, out string guid)
		{
			correctFileName = null;
			mriCode = null;
			idPol = null;
			senderInn = null;
			senderKpp = null;
			prefix = null;
			guid = null;
			if (idFile == null)
				return; 
			// Default layout, anchored at both ends: a two-part prefix, an optional four-digit A,
			// a four-digit K, the sender id, an eight-digit field and a guid of up to 36
			// characters. The sender id is either 12 digits or 10 digits followed by 9 hex
			// characters.
			var pattern = @"^(?<prefix>[^_]+_[^_]+)_((?<A>\d{4})_)?(?<K>\d{4})_(?<senderId>\d{10}[0-9A-Fa-f]{9}|\d{12})_(\d{8})_(?<guid>.{1,36})$";

			switch (IdHelperCore.GetGF(gfv))
			{
				// Проверки для случаев, когда из-за вложенности шаблонов создавали новые пакеты с уже переименованными файлами
				// Фомат неявно выключен из действующей классификации фс. Проверки сохнранены для совместимости
				case 111400: //111400 - 2-НДФЛ шаблон
				case 127000: //127000 - 6-НДФЛ (квартальный, новый)
				case 127100: //127100 - 6-НДФЛ (годовой, новый)
				case 127200: //127200 - 6-НДФЛ (для расчетов по степени риска)
				case 127300: //127300 - 6-НДФЛ (флаг использования проверки суммы НДФЛ и исчисленном)
					// Here the sender id follows a one-part prefix and there is no A group, so
					// mriCode comes out empty.
					pattern = @"^(?<prefix>[^_]+)_(?<senderId>\d{10}[0-9A-Fa-f]{9}|\d{12})_(?<K>\d{4})_(.{1,36})_(\d{8})_(?<guid>.{1,36})$";
					break;
			}

			var match = Regex.Match(idFile, pattern);
			if (match.Success)
			{
				prefix = match.Groups["prefix"].Value;
				correctFileName = idFile + ".xml";
				idPol = match.Groups["K"].Value;
				// mriCode is A unless A is missing or equals K, e.g. A "7700" with K "7701" gives
				// "7700", while A "7701" with K "7701" gives an empty string.
				mriCode = match.Groups["A"].Value != idPol ? match.Groups["A"].Value : string.Empty;
				guid = match.Groups["guid"].Value;
				string senderId = match.Groups["senderId"].Value;
				// A 19-character sender id splits into a 10-character INN and a 9-character KPP; a
				// 12-digit id is the INN alone and KPP stays null.
				if (senderId.Length == 19)
				{
					senderInn = senderId.Substring(0, 10);
					senderKpp = senderId.Substring(10);
				}
				else
				{
					senderInn = senderId;
				}
			}
		}

		public override string BuildPeriodDescription(string годПериодОтч, string периодОтч)
		{
			var str = new StringBuilder();
			// Each month block subtracts its own offset, so 35, 57 and 71 all give "месяц 1, ";
			// the case labels are all digits, so int.Parse cannot throw there.
			switch (периодОтч)
			{
				case "35":
				case "36":
				case "37":
				case "38":
				case "39":
				case "40":
				case "41":
				case "42":
				case "43":
				case "44":
				case "45":
				case "46":
					var val = int.Parse(периодОтч);
					str.AppendFormat("месяц {0}, ", val - 34);
					break;
				case "57":
				case "58":
				case "59":
				case "60":
				case "61":
				case "62":
				case "63":
				case "64":
				case "65":
				case "66":
				case "67":
				case "68":
					var periodNum2 = int.Parse(периодОтч);
					str.AppendFormat("месяц {0}, ", periodNum2 - 56);
					break;
				case "71":
				case "72":
				case "73":
				case "74":
				case "75":
				case "76":
				case "77":
				case "78":
				case "79":
				case "80":
				case "81":
				case "82":
					var periodNum3 = int.Parse(периодОтч);
					str.AppendFormat("месяц {0}, ", periodNum3 - 70);
					break;
				//Полугодие
				case "14":
				case "17":
				case "47":
				case "31":
				case "52":
				case "92":
					str.AppendFormat("полугодие, ");
					break;
				//9 месяцев
				case "15":
				case "18":
				case "33":
				case "48":
				case "53":
				case "93":
					str.AppendFormat("9 месяцев, ");
					break;
				//1 квартал
				case "13":
				case "21":
				case "25":
				case "51":
				case "91":
					str.AppendFormat("первый квартал, ");
					break;
				//2 квартал
				case "22":
				case "26":
				case "54":
					str.AppendFormat("второй квартал, ");
					break;
				//3 квартал
				case "23":
				case "27":
				case "55":
					str.AppendFormat("третий квартал, ");
					break;
				// 4 квартал
				case "24":
				case "28":
				case "56":
					str.AppendFormat("четвёртый квартал, ");
					break;
				// 50 - Последний налоговый период
				case "50":
					str.AppendFormat("последний налоговый период, ");
					break;
				// Other codes from 1 to 12 are printed as written, so "05" gives "месяц 05, " and
				// "5" gives "месяц 5, "; any remaining code adds no prefix and only the year is
				// shown.
				default:
					// Обработка лидирующих 0 случае месяца
					int periodNum;
					if (int.TryParse(периодОтч, out periodNum) && periodNum >= 1 && periodNum <= 12)
					{
						str.AppendFormat("месяц {0}, ", периодОтч);
					}
					break;
			}
			if (годПериодОтч != null)
				str.AppendFormat("год {0}", годПериодОтч);
			return str.ToString();
		}

		public override void InitPeriods(string годПериодОтч, string периодОтч, out DateTime begin, out DateTime end, out int periodCode)
		{
			// Every early exit leaves MinValue dates; a year that doesn't parse or lies outside
			// 1–9999 also leaves code -1.
			end = begin = DateTime.MinValue;
			periodCode = -1;
			int годПериодОтчInt;
			if (!int.TryParse(годПериодОтч, out годПериодОтчInt))
				return;
			if (годПериодОтчInt > 9999)
				return;
			if (годПериодОтчInt < 1)
				return;
			begin = new DateTime(годПериодОтчInt, 1, 1);
			end = begin;
			int periodCodeInt;
			if (!string.IsNullOrEmpty(периодОтч))
			{
				// A non-numeric period code resets the dates and keeps code -1.
				if (!int.TryParse(периодОтч, out periodCodeInt))
				{
					end = begin = DateTime.MinValue;
					return;
				}

				// From here periodCode holds the parsed number; only the else branch of the
				// default case may replace it with 34.
				periodCode = periodCodeInt;
				switch (periodCodeInt)
				{
					case 35:
					case 36:
					case 37:
					case 38:
					case 39:
					case 40:
					case 41:
					case 42:
					case 43:
					case 44:
					case 45:
					case 46:
						// Month codes cover one calendar month, e.g. year 2024 with code 36 gives
						// 1 Feb to 29 Feb 2024.
						int mnth1 = periodCode - 34;
						begin = new DateTime(@годПериодОтчInt, mnth1, 1);
						end = begin.AddMonths(1).AddDays(-1);
						break;
					case 57:
					case 58:
					case 59:
					case 60:
					case 61:
					case 62:
					case 63:
					case 64:
					case 65:
					case 66:
					case 67:
					case 68:
						int mnth2 = periodCode - 56;
						begin = new DateTime(@годПериодОтчInt, mnth2, 1);
						end = begin.AddMonths(1).AddDays(-1);
						break;
					case 71:
					case 72:
					case 73:
					case 74:
					case 75:
					case 76:
					case 77:
					case 78:
					case 79:
					case 80:
					case 81:
					case 82:
						int mnth3 = periodCode - 70;
						begin = new DateTime(@годПериодОтчInt, mnth3, 1);
						end = begin.AddMonths(1).AddDays(-1);
						break;
					//Полугодие
					case 14:
					case 17:
					case 31:
					case 47:
					case 52:
					case 92:
						begin = new DateTime(@годПериодОтчInt, 1, 1);
						end = begin.AddMonths(6).AddDays(-1);
						break;
					//9 месяцев
					case 15:
					case 18:
					case 33:
					case 48:
					case 53:
					case 93:
						begin = new DateTime(@годПериодОтчInt, 1, 1);
						end = begin.AddMonths(9).AddDays(-1);
						break;
					//1 квартал
					case 13:
					case 21:
					case 25:
					case 51:
					case 91:
						begin = new DateTime(@годПериодОтчInt, 1, 1);
						end = begin.AddMonths(3).AddDays(-1);
						break;
					//2 квартал
					case 22:
					case 26:
					case 54:
						begin = new DateTime(@годПериодОтчInt, 4, 1);
						end = begin.AddMonths(3).AddDays(-1);
						break;
					//3 квартал
					case 23:
					case 27:
					case 55:
						begin = new DateTime(@годПериодОтчInt, 7, 1);
						end = begin.AddMonths(3).AddDays(-1);
						break;
					// 4 квартал
					case 24:
					case 28:
					case 56:
						begin = new DateTime(@годПериодОтчInt, 10, 1);
						end = begin.AddMonths(3).AddDays(-1);
						break;
					// Unlisted codes starting with "0" or "1": 16 is the whole year, 1–12 (such as
					// "07" or "11") is that month, and any other, such as "19", resets both dates
					// to MinValue while periodCode keeps the parsed number.
					default:
						if (периодОтч.StartsWith("1") || периодОтч.StartsWith("0"))
						{
							// Полный год
							if (periodCodeInt == 16)
							{
								end = begin.AddYears(1).AddDays(-1);
							}
							else if (periodCodeInt > 12 || periodCodeInt < 1)
							{
								end = begin = DateTime.MinValue;
								return;
							}
							else
							{
								begin = new DateTime(@годПериодОтчInt, periodCodeInt, 1);
								end = begin.AddMonths(1).AddDays(-1);
							}
						}
						else
						{
							// Any other unlisted code, such as "2" or "99", covers the whole year;
							// 50, 95 and 96 keep their number and all others become 34.
							end = begin.AddYears(1).AddDays(-1);
							if (periodCode != 50 && periodCode != 95 && periodCode != 96)
							{
								// Если дошли до конца оператора switch, значит код периодапередан не верный, нужно приводить его к 34 и выдерживать дату от начала до конца года.
								// 95 - За январь-март
								// 96 - За будущий период (плата/поступление)
								periodCode = 34;
							}
						}
						break;
				}
			}
			else
			{
				// No period code means the whole year, reported as code 34.
				end = begin.AddYears(1).AddDays(-1);
				periodCode = 34;
			}
		}

		public override string PreparePeriod(DateTime value1, DateTime value2, bool includeYear = true)
		{
			// Both overloads hand formatting to PeriodHelper with the same arguments.
			return PeriodHelper.PreparePeriod(value1, value2, includeYear);
		}

		public override string PreparePeriod(long ticks1, long ticks2, bool includeYear = true)
		{
			return PeriodHelper.PreparePeriod(ticks1, ticks2, includeYear);
		}

		public override string GetFormatCode(int gfv)
		{
			#pragma warning disable 612
			Form form = classificationSnapshot.Classification.GetForm(gfv);
			// Falls back to the Индекс property when the КНД value is null.
			return form.Properties["КНД"] ?? form.Properties["Индекс"];
		}
	}
	#pragma warning restore 612
}
