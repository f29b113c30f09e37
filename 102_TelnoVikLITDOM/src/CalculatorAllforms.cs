/*
 * Supplies formula helpers that check tax-report data trees. Lookups go through ContextTreeNode
 * and resolve XPath either in the data tree or, in the Corresponding variants, against the
 * matching node of the format. The strict getters throw InvalidOperationException when a node is
 * absent, the IfExists getters fall back to an empty string or zero, and the typed getters cast
 * TypedValue to decimal. On top of these sit reporting-period date arithmetic, checksum and
 * pattern checks, and KPP/INN resolution. ИдДок builds the document identifier, and ExtractINN and
 * GetKPP split it back apart using the same fixed 12-character INN and 9-character KPP slots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// The overrides replace the base Calculator lookups with data-tree reads from ContextTreeNode,
	/// so results depend on whichever node is current when a formula runs.
	/// </summary>
	public class CalculatorAllforms : Calculator
	{
		/// <summary>
		///     Значения узла СВУ по xpath пути, если данные отсутствуют - выбрасывается исключение и ошибка об
		///     отсутствии данных
		/// </summary>
		[XPath]
		protected override string GetValue(string xPath)
		{
			// A null result means nothing matched the path; it becomes an error that names the
			// path, so the missing requisite is reported.
			DataTreeNode treeNode = ContextTreeNode.GetSingleNode(xPath);
			if(treeNode == null)
				throw new InvalidOperationException("Не задано значение показателя/реквизита '" + xPath + "'");
			
				return treeNode.Value;
		}

		/// <summary>
		///     Значения узла, соответствующего узлу Формата по полному xpath пути, если данные отсутствуют - выбрасываем
		///     исключение и ошибку об отсутствии данных
		/// </summary>
		protected string GetCorrespondingValue(string xPath)
		{
			DataTreeNode treeNode = ContextTreeNode.GetCorrespondingSingleNode(xPath);
			if(treeNode == null)
				throw new InvalidOperationException("Не задано значение показателя/реквизита '" + xPath + "'");

			return treeNode.Value;
		}

		/// <summary>
		///     Значение узла СВУ по xpath пути, если данные отуствуют - возвращается пустая строка
		/// </summary>
		[XPath]
		protected override string GetValueIfExists(string xPath) {
			// Unlike GetValue, a missing node does not throw: string.Empty is the fallback given
			// to Return, so callers cannot tell an absent node from a blank value.
			return ContextTreeNode.GetSingleNode(xPath).Return(treeNode => treeNode.Value, string.Empty);
		}

		/// <summary>
		///     Значение узла УЗФЛК, соответствующего СВУ по полному xpath пути, если данные отуствуют - возвращается пустая
		///     строка
		/// </summary>
		protected string GetCorrespondingValueIfExists(string xPath)
		{
			return ContextTreeNode.GetCorrespondingSingleNode(xPath).Return(treeNode => treeNode.Value, string.Empty);
		}
		

		/// <summary>
		///     Возвращает decimal значение узла СВУ
		///     В случае, если элемент не найден, или в нем отсутствует значение, то возвращается 0
		/// </summary>
		[XPath]
		protected override decimal GetTypedValue(string xPath) {
			// Unless drops a node whose Value is empty before the cast, so a missing node and a
			// blank value both end up as decimal.Zero.
			return ContextTreeNode.GetSingleNode(xPath).Unless(node => string.IsNullOrEmpty(node.Value)).Return(treeNode => (decimal)treeNode.TypedValue, decimal.Zero);
		}

		/// <summary>
		///     Возвращает decimal значение узла данных, если данных нет - то возвращается 0
		/// </summary>
		[XPath]
		protected decimal GetTypedValueIfExists(string xPath)
		{
			// Unlike GetTypedValue, there is no empty-value filter here: a found node is always
			// cast through TypedValue, and only a missing node falls back to zero.
			return ContextTreeNode.GetSingleNode(xPath).Return(treeNode => (decimal)treeNode.TypedValue, decimal.Zero);
		}


		protected bool CheckCoCoordinationINN()
		{
			return true;
		}

		/// <summary>
		/// Извлекает 12-значный ИНН из идентификатора документа
		/// </summary>
		/// <param name="id">Строка, соответствующая атрибуту Идентификатор_документа</param>
		/// <returns>Возвращает 12-значный ИНН</returns>
		protected static string ExtractINN(string id)
		{
			// Identifiers shorter than 12 characters give null. A 10-digit INN padded with "**",
			// as ИдДок builds it, comes back as the bare 10 digits after TrimEnd.
			return id.Length >= 12 ? id.Substring(0, 12).TrimEnd('*') : null;
		}

		// Возвращает decimal значение узла УЗФЛК
		// В случае, если элемент не найден, или в нем отсутствует значение, то генерируется исключение
		protected decimal GetCorrespondingTypedValue(string xPath)
		{
			// Only a missing node throws here; a found node is cast directly, so a blank value
			// does not get the zero that GetTypedValue gives it.
			DataTreeNode treeNode = ContextTreeNode.GetCorrespondingSingleNode(xPath);
			if (treeNode == null)
				throw new InvalidOperationException("Не задано значение показателя/реквизита '" + xPath + "'");
			
				return (decimal)treeNode.TypedValue;

			
		}

		//Количество узлов по полному пути относительно контекста
		[XPath]
		protected override decimal GetCount(string xPath)
		{
			// The node count is returned as decimal so it can be mixed with other numeric formula
			// values.
			return ContextTreeNode.GetNodeList(xPath).Count;
		}

		/// <summary>
		/// Возвращает сумму значений по XPath
		/// </summary>
		/// <param name="valuesXPath">Полный xpath к значениям, относительно нзвания корня дерева</param>
		/// <returns>сумму всех значений по заданному пути</returns>
		[XPath]
		protected override decimal Sum(string valuesXPath) {
			// An empty node list sums to zero; each matched node contributes its TypedValue cast
			// to decimal.
			return ContextTreeNode.GetNodeList(valuesXPath).Sum(treeNode => (decimal)treeNode.TypedValue);
		}

		//Есть ли узел СВУ
		[XPath]
		protected override bool Exists(string xPath)
		{
			return ContextTreeNode.GetSingleNode(xPath) != null;
		}

		/// <summary>
		/// Выполняет проверку строкового значения на соответствие экземпляру указанного примитвного типа
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="typeName">имя примитивного типа</param>
		/// <returns>результат успешной проверки</returns>
		/// <exception cref="OriginalTypeValidateException"> Если проверка не удаласть - тип не поддерживается моделью оригинала</exception>
		/// <exception cref="TypeMismatchException"> Если проверка не удаласть - значение не соответствует типу</exception>
		protected bool CheckType(string value, string typeName)
		{
			 // Never returns false: a failed check surfaces as TypeMismatchException carrying the
			 // check's description, so the true result only marks a pass.
			 CheckResult check = ContextTreeNode.DataTree.TypesBase.GetType(typeName).Check(value);
			 if (!check.Succeeded)
				 throw new TypeMismatchException( check.Description);
			 return true;
		}


		/// <summary>
		///     Позволяет получить доступ к Схеме более удобным способом, чем при помощи метода
		///     GetPossibleChildrenByName, начиная поиск из корня
		/// </summary>
		/// <param name="schemaXPath"> Путь к необходимому узлу начиная из корня </param>
		/// <returns> Узел, описывающий некоторый элемент модели документа в Схеме </returns>
		protected SchemaTreeNode GetSchemaNode(string schemaXPath)
		{
			Console.WriteLine("GetScemaNode");
			Console.WriteLine("Current node's name: " + ContextTreeNode.Name);
			return ContextTreeNode.CorrespondingSchemaTreeNode.GetSingleNode(schemaXPath);
		}

		protected string GetPeriodOtchStart(string priznPeriodOtch, string numPeiodOtch, string yearPeriodOtch)
		{
			// When either the period sign or the period number is empty, only the year is used and
			// the period starts on January 1; if the year is empty as well, the method throws.
			if (priznPeriodOtch == "" || numPeiodOtch == "")
			{
				if (yearPeriodOtch == "")
					throw new InvalidOperationException("Не указан ГодПериодОтч");
				return new DateTime(int.Parse(yearPeriodOtch), 1, 1).ToString("dd.MM.yy");
			}
			int year = int.Parse(yearPeriodOtch);
			int period = int.Parse(priznPeriodOtch);
			int num = int.Parse(numPeiodOtch);
			// Allowed pairs: sign 0 only with number 4, sign 1 with any nonzero number, sign 3
			// with 1–4, sign 6 with 2, and sign 9 with 3. Other signs are not checked and reach
			// the default branch.
			if ((period == 0 && num != 4) || (period == 1 && num == 0) ||
				 (period == 3 && (num != 1 && num != 2 && num != 3 && num != 4)) ||
				 (period == 6 && num != 2) ||
				 (period == 9 && num != 3))
				throw new InvalidOperationException("Неправильно указана пара ПризПериодОтч - НомерПериодОтч");
			switch (period)
			{
				case 0:
					return new DateTime(year, 1, 1).ToString("dd.MM.yy");
				case 1:
					// The number is the month itself; a value above 12 makes the DateTime
					// constructor throw ArgumentOutOfRangeException.
					return new DateTime(year, num, 1).ToString("dd.MM.yy");
				case 3:
					// A quarter starts in month 3*num-2: number 2 gives month 4, so 01.04.yy, and
					// number 4 gives month 10.
					return new DateTime(year, period * num - 2, 1).ToString("dd.MM.yy");
				// Signs 6 and 9, like yearly periods, start on January 1.
				default:
					return new DateTime(year, 1, 1).ToString("dd.MM.yy");
			}
		}

		/// <summary>
		/// Mirrors GetPeriodOtchStart with the same validation, but returns the last day of the
		/// period in the same dd.MM.yy form.
		/// </summary>
		protected string GetPeriodOtchFinish(string priznPeriodOtch, string numPeiodOtch, string yearPeriodOtch)
		{
			if (priznPeriodOtch == "" || numPeiodOtch == "")
			{
				if (yearPeriodOtch == "")
					throw new InvalidOperationException("Не указан ГодПериодОтч");
				return new DateTime(int.Parse(yearPeriodOtch), 12, 31).ToString("dd.MM.yy");
			}
			int year = int.Parse(yearPeriodOtch);
			int period = int.Parse(priznPeriodOtch);
			int num = int.Parse(numPeiodOtch);
			if ((period == 0 && num != 4) || (period == 1 && num == 0) ||
				 (period == 3 && (num != 1 && num != 2 && num != 3 && num != 4)) ||
				 (period == 6 && num != 2) ||
				 (period == 9 && num != 3))
				throw new InvalidOperationException("Неправильно указана пара ПризПериодОтч - НомерПериодОтч");
			switch (period)
			{
				case 0:
					return new DateTime(year, 12, 31).ToString("dd.MM.yy");
				case 1:
					// DaysInMonth gives the real month end; for example, number 2 in a leap year
					// ends on the 29th.
					return new DateTime(year, num, DateTime.DaysInMonth(year, num)).ToString("dd.MM.yy");
				case 3:
					// A quarter ends in month 3*num: number 2 gives June with 30 days, so
					// 30.06.yy.
					return new DateTime(year, period * num, DateTime.DaysInMonth(year, period * num)).ToString("dd.MM.yy");
				case 6:
					return new DateTime(year, 6, 30).ToString("dd.MM.yy");
				case 9:
					return new DateTime(year, 9, 30).ToString("dd.MM.yy");
				default:
					return new DateTime(year, 12, 31).ToString("dd.MM.yy");
			}
		}

		/// <summary>
		/// Compares the values of the two section fields as sets, so order and repeats are ignored,
		/// and two empty sections count as equal.
		/// </summary>
		protected bool CheckTransportConsistency()
		{
			ISet<string> section1Set = new HashSet<string>();
			foreach (DataTreeNode node in ContextTreeNode.GetNodeList("Раздел_00001/П000010002000"))
			{
				section1Set.Add(node.Value);
			}
			ISet<string> section2Set = new HashSet<string>();
			foreach (DataTreeNode node in ContextTreeNode.GetNodeList("Раздел_00002/П000020001000"))
			{
				section2Set.Add(node.Value);
			}

			return section1Set.SetEquals(section2Set);
		}

		protected bool CheckBuh2006()
		{
			var periodCode = ContextTreeNode.DataTree.RootNode.GetSingleNode("//Признак_отчетного_периода").Value;
			var year = ContextTreeNode.DataTree.RootNode.GetSingleNode("//Год__за_который_подается_форма").DecimalValue;
			// A zero in the current node always passes. Otherwise years before 2006 pass, later
			// years fail, and 2006 itself fails only for period sign "3".
			if (ContextTreeNode.DecimalValue == 0)
				return true;
			if (year < 2006)
				return true;
			if (year > 2006)
				return false;
			return periodCode != "3";
		}
		
		protected virtual string GetAccountPeriodDescription()
		{
			// Missing requisites are rendered as placeholder text rather than left out, so every
			// slot of the description is filled.
			string year = GetValueIfExists("//Отчетный_год");
			if (year == "")
				year = "реквизит не заполнен";
			string periodCode = GetValueIfExists("//Признак_отчетного_периода");
			string periodNum = "";
			// periodNum stays empty when the node is absent; only a node that exists but is blank
			// gets the placeholder.
			if (Exists("//Номер_отчетного_периода"))
			{
				periodNum = GetValue("//Номер_отчетного_периода");
				if (periodNum == "")
					periodNum = "реквизит не заполнен";
			}
			switch (periodCode)
			{
				case "0":
				// An empty period sign is described as a plain year, the same as sign "0"; unknown
				// signs fall through to "период не задан".
				case "":
					return "год " + year;
				case "1":
					return "месяц " + periodNum + ", год " + year;
				case "2":
					return "иной, год " + year;
				case "3":
					return "квартал " + periodNum + ", год " + year;
				case "6":
					return "полугодие " + year + " года";
				case "9":
					return "9 месяцев " + year + " года";
				default:
					return "период не задан";
			}
		}

		protected virtual string GetFormat2AccountPeriodDescription()
		{
			string start = GetValueIfExists("//Начало_отчетного_периода");
			string end = GetValueIfExists("//Конец_отчетного_периода");
			// Both ends come from IfExists lookups, so if both are missing the result is just " -
			// ".
			return start + " - " + end;
		}

		protected string GetTransportAccountDescription()
		{
			return "код: " + GetValueIfExists("//КНД") + "; признак вида документа: " + GetTransportDocumentSign() + "; период отчетности: " + TransportPeriodOtch();
		}

		protected string GetSimpleAccountDescription()
		{
			return "код: " + GetValueIfExists("//КНД") + "; признак вида документа: " + GetSimpleDocumentSign() + "; период отчетности: год " + GetValueIfExists("//ГодПериодОтч");
		}

		protected string GetTransportDocumentSign()
		{
			string type = GetValueIfExists("//Вид_документа");
			// An empty value means not set, "0" means primary, and any other value is shown
			// verbatim as the correction number.
			if (type == "")
				return "реквизит не задан";
			if (type == "0")
				return "первичный";
			return "корректирующий; номер корректировки: " + type;
		}

		protected string GetSimpleDocumentSign()
		{
			string type = GetValueIfExists("//ВидДок");
			if (type == "")
				return "реквизит не задан";
			if (type == "0")
				return "первичный";
			return "корректирующий; номер корректировки: " + type;
		}

		protected virtual string GetAccountDescription()
		{
			return "код: " + GetValueIfExists("//КНД") + "; признак вида документа: " + GetDocumentSign() + "; период отчетности: " + GetAccountPeriodDescription();
		}

		protected string GetDocumentSign()
		{
			string type = GetValueIfExists("//Признак_вида_документа");
			string correctionNum = GetValueIfExists("//Номер_корректировки");
			// Only "1" and "3" are recognized. Sign "3" without a correction number still gives
			// the corrective text, with the placeholder in place of the number.
			switch (type)
			{
				case "1":
					{
						return "первичный";
					}
				case "3":
					{
						if (correctionNum == string.Empty)
							return "корректирующий; номер корректировки: " + "реквизит не заполнен";
						return "корректирующий; номер корректировки: " + correctionNum;
					}
				default:
					return "реквизит не задан";
			}
		}

		protected int Месяц(string призПериодОтч, string конПериодОтч)
		{
			DateTime end;
			// Only a date in exact dd.MM.yyyy form combined with sign "1" yields a month; anything
			// else, including an unparsable date, gives 0.
			if (DateTime.TryParseExact(конПериодОтч, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
				if (призПериодОтч == "1")
					return end.Month;
			return 0;
		}

		protected int ОтчГод(string конПериодОтч)
		{
			DateTime end;
			if (DateTime.TryParseExact(конПериодОтч, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
				return end.Year;
			return 0;
		}

		protected int Квартал(string призПериодОтч, string конПериодОтч)
		{
			DateTime end;
			// Integer division of the end month by 3 gives the quarter, so a period ending in
			// September gives 3. Only sign "2" counts here.
			if (DateTime.TryParseExact(конПериодОтч, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
				if (призПериодОтч == "2")
					return end.Month / 3;
			return 0;
		}

		protected bool CheckOKPO(string okpo)
		{
			// Only strings of exactly 8 or 10 digits that are not all zeros reach the checksum.
			if (string.IsNullOrEmpty(okpo))
				return false;
			if (Regex.Match(okpo, @"^(\d{8}|\d{10})$").Success == false)
				return false;
			if (Regex.Match(okpo, @"^(0{8}|0{10})$").Success)
				return false;
			var result = 0;
			// Weights 1 to 10 repeat over every digit except the last, which is the check digit.
			// For "12345678": 1*1+2*2+…+7*7 = 140, and 140 % 11 = 8, which matches the final 8.
			for (var i = 1; i < okpo.Length; i++)
			{
				result += okpo[i - 1].ToInt() * ((i - 1) % 10 + 1);
			}
			// A remainder of 10 triggers a second pass with weights shifted by two (3, 4, …). If
			// the remainder is 10 again, % 10 turns it into 0.
			if (result % 11 == 10)
			{
				result = 0;
				for (var i = 1; i < okpo.Length; i++)
				{
					result += okpo[i - 1].ToInt() * ((i + 1) % 10 + 1);
				}
				return okpo[okpo.Length - 1].ToInt() == result % 11 % 10;
			}
			return okpo[okpo.Length - 1].ToInt() == result % 11;
		}

		protected static int GetRecursiveLeavesCount(DataTreeNode dataNode)
		{
			// A node with no children counts as one leaf, and the recursion sums the leaves of
			// every branch. A root with one leaf child and one child holding three leaves gives 4.
			var childrenNodes = dataNode.GetNodeList("*");
			return childrenNodes.Count != 0 ? childrenNodes.Sum(GetRecursiveLeavesCount) : 1;
		}

		/// <summary>
		/// Возвращает количество подлежащих подписанию листьев дерева
		/// </summary>
		/// <param name="xPath">XPath корня поддерева</param>
		/// <returns>Количество подлежащих подписанию листьев дерева</returns>
		[XPath]
		protected int GetRecursiveLeavesCount(string xPath)
		{
			// A missing subtree root gives 0, and an existing root without children gives 1.
			return ContextTreeNode.GetSingleNode(xPath).Return((DataTreeNode dataNode) => GetRecursiveLeavesCount(dataNode), 0);
		}

		protected virtual bool IsPeriodCorrect(string prizPeriodOtch, string numPeriodOtch)
		{
			return new PeriodOtch(prizPeriodOtch, numPeriodOtch).Check();
		}

		protected virtual bool PeriodNDS2008(string prizPeriodOtch, string otchYear)
		{
			return Convert.ToDouble(otchYear) < 2008 || prizPeriodOtch != "1";
		}

		protected decimal GetMaxValue(params decimal[] list)
		{
			// Enumerable.Max throws InvalidOperationException when no values are passed.
			return list.Max();
		}

		protected static bool IsNaN(string value)
		{
			double num;
			// TryParse uses the current culture; empty or null strings fail to parse and so count
			// as NaN.
			return !double.TryParse(value, out num);
		}

		/// <summary>
		/// Maps a document type code to an anchored pattern for its number; several codes only
		/// limit the number to 25 characters.
		/// </summary>
		static readonly Dictionary<string, Regex> identityCardNumRegex = new Dictionary<string, Regex>
		{
			{"01", new Regex("^(([IVXLC1УХЛС]+))-[А-ЯЁ]{2} {1,5}\\d{6}$")},
			{"02", new Regex("^\\d{2} {1,5}\\d{6,7}$")},
			{"03", new Regex("^(([IVXLC1УХЛС]+))-[А-ЯЁ]{2} {1,5}\\d{6}$")},
			{"04", new Regex("^[А-ЯЁ]{2} {1,5}\\d{6}$")},
			{"05", new Regex("^.{0,25}$")},
			{"06", new Regex("^[А-ЯЁ]{2} {1,5}\\d{6}$")},
			{"07", new Regex("^[А-ЯЁ]{2} {1,5}\\d{6,7}$")},
			{"09", new Regex("^\\d{2} {1,5}\\d{7}$")},
			{"10", new Regex("^.{0,25}$")},
			{"11", new Regex("^.{0,25}$")},
			{"12", new Regex("^.{0,25}$")},
			{"13", new Regex("^.{0,25}$")},
			{"14", new Regex("^.{0,25}$")},
			{"21", new Regex("^\\d{2} {1,5}\\d{2} {1,5}\\d{6}$")},
			{"22", new Regex("^\\d{2} {1,5}\\d{7}$")},
			{"23", new Regex("^.{0,25}$")},
			{"26", new Regex("^[А-ЯЁ]{2} {1,5}\\d{6,7}$")},
			{"27", new Regex("^[А-ЯЁ]{2} {1,5}\\d{6,7}$")},
			{"91", new Regex("^.{0,25}$")},
		};


		protected bool IsCorrectIdentityCardNumber(string code, string number)
		{
			// Codes missing from the table are rejected rather than passed.
			if (!identityCardNumRegex.ContainsKey(code))
				return false;
			return identityCardNumRegex[code].Match(number).Success;
		}

		/// <summary>
		/// Функция для вычисления кпп:
		/// В случае, если НП является обособленным подразделением организации в таблице сведений о НП - документ
		/// представляется, если представляется в отношении обособленного подразделения, КПП организации
		/// </summary>
		protected string ReportKPP()
		{
			// The priority order is: separate-division KPP, then the production-sharing one only
			// when it is non-empty, then other-location KPP, then organization KPP. The first,
			// third and fourth are returned even when blank, and the result is null when none of
			// these nodes exists.
			if (Exists("//КПП_по_месту_нахождения_обособленного_подразделения"))
				return GetValue("//КПП_по_месту_нахождения_обособленного_подразделения");
			if (Exists("//КПП_по_месту_нахождения_обособленного_подразделения_задействованного_при_выполнении_СРП"))
			{
				var kpp = GetValue("//КПП_по_месту_нахождения_обособленного_подразделения_задействованного_при_выполнении_СРП");
				if (!string.IsNullOrEmpty(kpp))
					return kpp;
			}
			if (Exists("//КПП_по_иному_месту_нахождения"))
				return GetValue("//КПП_по_иному_месту_нахождения");
			if (Exists("//КПП_по_месту_нахождения_организации"))
				return GetValue("//КПП_по_месту_нахождения_организации");
			return null;
		}

		
		protected string ИдДок()
		{
			string part1;
			string part2;
			// The identifier is INN, KPP, year and SomeNum joined together. ExtractINN and GetKPP
			// read it back at positions 0–11 and 12–20, so part1 must be 12 characters and part2
			// must be 9.
			string part3 = GetValueIfExists("//Отчетный_год");
			string partSomeNum = GetValueIfExists("//SomeNum");
			if (Exists("//Сведения_о_налогоплательщике-юридическом_лице"))
			{
				part1 = GetValueIfExists("//ИНН_организации") + "**";
				// ДокПредстКППОП decides whether the separate-division KPP node replaces the
				// organization one.
				if (ДокПредстКППОП())
					part2 = ContextTreeNode.GetSingleNode("//КППМОП").Value;
				else
					part2 = ContextTreeNode.GetSingleNode("//КППМО").Value;
				if (string.IsNullOrEmpty(part2))
				{
					// Nine spaces keep the KPP slot 9 characters wide when the value is blank, and
					// the error is recorded on the node instead of being thrown.
					part2 = "         ";
					ContextTreeNode.AddError(
						"Нарушен формат ИдДок. Значение КПП в реквизитах плательщика не может быть пустым.", ErrorLevel.Error);
				}
			}
			else
			{
				part1 = GetValueIfExists("//ИНН_физического_лица");
				// Individuals get nine asterisks in the KPP slot, which GetKPP turns back into
				// null.
				part2 = "*********";
			}
			return part1 + part2 + part3 + partSomeNum;
		}

		protected string КППЮЛ()
		{
			// ТипКПП takes precedence over Документ_представляется; when neither is present, the
			// organization KPP node is read.
			if (Exists("//ТипКПП"))
				return КППЮЛЧерезТипКПП();
			if (Exists("//Документ_представляется"))
				return КППЮЛЧерезДокПредст();
			return ContextTreeNode.GetSingleNode("//КППМО").Value;
		}

		protected bool ДокПредстКППОП()
		{
			string status = GetValueIfExists("//Документ_представляется");
			// Any of these status codes, or ТипКПП "2", selects КППМОП.
			if (status == "220" || status == "221" || status == "222" || status == "245" || status == "331")
				return true;
			if (GetValueIfExists("//ТипКПП") == "2")
				return true;
			return false;
		}

		protected string КППОП()
		{
			return ContextTreeNode.GetSingleNode("//КППМОП").Value;
		}

		protected string КППИном()
		{
			return ContextTreeNode.GetSingleNode("//КППИМ").Value;
		}
		protected virtual string GetINN()
		{
			return ExtractINN(GetValueIfExists("//Идентификатор_документа"));
		}

		protected virtual string GetKPP()
		{
			string id = GetValueIfExists("//Идентификатор_документа");
			// A missing identifier, or the nine-asterisk filler at positions 12–20, gives null.
			return string.IsNullOrEmpty(id) || id.Substring(12, 9) == "*********" ? null : id.Substring(12, 9);
		}

		protected string GetFormat2CollectedKpp()
		{
			string status = GetValueIfExists("//Документ_представляется");
			// Status "4" returns null, statuses "5" to "7" share one node, and any other status,
			// including an empty one, reads the organization KPP.
			switch (status)
			{
				case "2":
					return FindValue("//КПП_по_месту_нахождения_обособленного_подразделения");
				case "4":
					return null;
				case "5":
				case "6":
				case "7":
					return FindValue("//КПП_по_месту_нахождения_отделения_иностранной_организации_в_РФ");
				default:
					return FindValue("//КПП_по_месту_нахождения_организации");
			}
		}

		protected string GetFormat3CollectedKpp()
		{
				// Returns the KPP slot at positions 12–20 of the identifier only when both the
				// legal-entity section and the identifier exist; otherwise the result is null.
				if (Exists("//Сведения_о_налогоплательщике-юридическом_лице") && Exists("//Идентификатор_документа"))
            {
            	return GetValueIfExists("//Идентификатор_документа").Substring(12, 9);
            }
				return null;
		}

		protected string GetFormat4CollectedKpp()
		{
			var isReorganized = GetValueIfExists("//ТипКПП") == "2";
			// КППМОП is used only when ТипКПП is "2" and that node exists; otherwise КППМО is read
			// through FindValue.
			return isReorganized && Exists("//КППМОП") ? GetValue("//КППМОП") : FindValue("//КППМО");
		}

		protected string FindValue(string xPath)
		{
			return ContextTreeNode.GetSingleNode(xPath).Return(treeNode => treeNode.Value);
		}

		protected string TransportPeriodOtch()
		{
			string period = GetValueIfExists("//Отчетный_период");
			string year = GetValueIfExists("//Отчетный_год");

			// A two-character period code is treated as a quarter whose number is the second
			// character, so "21" gives "квартал 1". Any other length, including empty, gives a
			// plain year.
			return period.Length != 2 ? "год " + year : "квартал " + period.Substring(1) + ", год " + year;
		}

		private string КППЮЛЧерезДокПредст()
		{
			string status = GetValueIfExists("//Документ_представляется");
			// Codes are grouped by the KPP node they select; any unlisted code falls back to
			// КППМО.
			switch (status)
			{
				case "210":
				case "211":
				case "212":
				case "213":
				case "292":
				case "231":
				case "232":
				case "332":
				case "334":
				case "310":
					return ContextTreeNode.GetSingleNode("//КППМО").Value;
				case "220":
					// For code 220 the choice depends on the format: if it defines either
					// separate-division KPP node, КППМО is read, otherwise КППМОП.
					if (ExistsFormatNode("КПП_по_месту_нахождения_обособленного_подразделения") || ExistsFormatNode("КПП_по_месту_нахождения_обособленного_подразделения_задействованного_при_выполнении_СРП"))
						return ContextTreeNode.GetSingleNode("//КППМО").Value;
					return ContextTreeNode.GetSingleNode("//КППМОП").Value;
				case "221":
				case "222":
				case "230":
				case "245":
				case "331":
					return ContextTreeNode.GetSingleNode("//КППМОП").Value;
				case "290":
					// Code 290 works the same way, using the other-location KPP node and КППИМ.
					if (ExistsFormatNode("КПП_по_иному_месту_нахождения"))
						return ContextTreeNode.GetSingleNode("//КППМО").Value;
					return ContextTreeNode.GetSingleNode("//КППИМ").Value;
				case "291":
				case "501":
					return ContextTreeNode.GetSingleNode("//КППИМ").Value;
				case "281":
				case "282":
				case "250":
				case "260":
				case "270":
				case "600":
					return ContextTreeNode.GetSingleNode("//КППМОН").Value;
				default:
					return ContextTreeNode.GetSingleNode("//КППМО").Value;
			}
		}

		private string КППЮЛЧерезТипКПП()
		{
			var type = GetValueIfExists("//ТипКПП");
			// ТипКПП values "1" to "4" each select one node; any other value falls back to КППМО,
			// the same as "1".
			switch (type)
			{
				case "1":
					{
						return ContextTreeNode.GetSingleNode("//КППМО").Value;
					}
				case "2":
					{
						return ContextTreeNode.GetSingleNode("//КППМОП").Value;
					}
				case "3":
					{
						return ContextTreeNode.GetSingleNode("//КППМОН").Value;
					}
				case "4":
					{
						return ContextTreeNode.GetSingleNode("//КППИМ").Value;
					}
				default:
					{
						return ContextTreeNode.GetSingleNode("//КППМО").Value;
					}
			}
		}

		/// <summary>
		/// Проверяет существует ли в Формате xml-документа узел с именем name
		/// </summary>
		/// <param name="nodeName">Имя элемента, который нужно проверить</param>
		/// <returns>true, если в Формате существует узел с именем name логически вложенный в КПП. false - в других случаях</returns>
		private bool ExistsFormatNode(string nodeName)
		{
			// The leading "//" searches the whole format document, so a node with that name
			// anywhere in the format counts.
			return ContextTreeNode.CorrespondingSchemaTreeNode.GetSingleNode("//node[@name='" + nodeName + "']") != null;
		}
	}
}
