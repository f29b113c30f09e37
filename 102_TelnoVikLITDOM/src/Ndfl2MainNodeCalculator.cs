/*
 * Recomputes the totals under one rate node and records the XPath of each node it changes. The
 * four steps in RecalculateDescendants depend on their order. ОблСумм reads back the freshly
 * written СГДСумм, the rate-13 branch of НИОблСумм reads the written ОблСумм, and the debt step
 * reads the written НИОблСумм. Setters skip values that are already equal, so only real changes
 * are recorded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	public class Ndfl2MainNodeCalculator
	{
		private readonly DataTreeNode rootNode;
		/// <summary>
		/// Never cleared, so calling RecalculateDescendants again appends to the same list.
		/// </summary>
		private readonly List<string> recalculated = new List<string>();

		public Ndfl2MainNodeCalculator(DataTreeNode rootNode)
		{
			this.rootNode = rootNode;
		}

		/// <summary>
		/// Subtracts both standard deductions and every row's СумВычет from the stored income
		/// total, then clamps the result at 0. For example, 1000 − 200 − 0 − 300 = 500, while a
		/// negative result becomes 0.
		/// </summary>
		public decimal ОблСумм
		{
			get
			{
				var сГДСумм = GetDecimalValue("СГДНалПер/СГДСумм");
				var устройствоВычет = GetDecimalValue("СтандИмущВычет/СумСтНалВыч");
				var жильеВычет = GetDecimalValue("СтандИмущВычет/СумИмуВыч");
				return PositiveOrZero(сГДСумм - устройствоВычет - жильеВычет - СуммаВычетов);
			}
		}

		/// <summary>
		/// At rate 13 the tax is the stored ОблСумм × 0.13, rounded by ToInt. At other rates it
		/// sums each row's rounded (СумДоход − СумВычет) × rate/100 and clamps the total at 0. For
		/// example, rate 30 with rows 1000/0 and 500/100 gives 300 + 120 = 420.
		/// </summary>
		public int НИОблСумм
		{
			get
			{
				if(GetIntValue("Доходы/Ставка") == 13)
				{
					var облСумм = GetDecimalValue("СГДНалПер/ОблСумм");
					var ставка = GetDecimalValue("Доходы/Ставка")/100;
					return ToInt(облСумм*ставка);
				}
				var ставкаБезФормат = GetDecimalValue("Доходы/Ставка")/100;
				return PositiveOrZero(rootNode.GetNodeList("Доходы/ДохВыч").Sum(дохВыч => ToInt((GetDecimalValue(дохВыч, "СумДоход") - GetDecimalValue(дохВыч, "СумВычет")) * ставкаБезФормат)));
			}
		}

		public decimal СГДСумм
		{
			get
			{
				return rootNode.GetNodeList("Доходы/ДохВыч/СумДоход").Sum(доход => доход.DecimalValue);
			}
		}

		private decimal СуммаВычетов
		{
			get
			{
				return rootNode.GetNodeList("Доходы/ДохВыч").Sum(вычет => GetDecimalValue(вычет, "СумВычет"));
			}
		}

		public string[] RecalculateDescendants()
		{
			RecalculateСГДСумм();
			RecalculateОблСумм();
			RecalculateНИОблСумм();
			RecalculateДолг();
			return recalculated.ToArray();
		}

		private void RecalculateСГДСумм()
		{
			SetDecimalValue("СГДНалПер/СГДСумм", СГДСумм);
		}

		private void RecalculateОблСумм()
		{
			SetDecimalValue("СГДНалПер/ОблСумм", ОблСумм);
		}

		private void RecalculateНИОблСумм()
		{
			SetDecimalValue("СГДНалПер/НИОблСумм", НИОблСумм);
		}

		/// <summary>
		/// Computes НИОблСумм − НУОблСумм − ВозврИФНСПЛ − ЗачСуммПЛ + УдСуммПЛ − ВзыскИФНС. A
		/// positive result goes to ДолгНП and a negative one, negated, to ДолгНА, with the other
		/// node cleared; zero clears both. For example, 420 − 400 = 20 sets ДолгНП to 20.
		/// </summary>
		private void RecalculateДолг()
		{
			var cгдНалПер = rootNode.GetSingleNode("СГДНалПер");
			var низ13 = GetIntValue(cгдНалПер, "НИОблСумм");
			var нул13 = GetIntValue(cгдНалПер, "НУОблСумм");
			var возврат = GetIntValue(cгдНалПер, "ВозврИФНСПЛ");
			var зачет = GetIntValue(cгдНалПер, "ЗачСуммПЛ");
			var удержСумПЛ = GetIntValue(cгдНалПер, "УдСуммПЛ");
			var взыск = GetIntValue(cгдНалПер, "ВзыскИФНС");
			var сумма = низ13 - нул13 - возврат - зачет + удержСумПЛ - взыск;
			var долгНП = rootNode.GetSingleNode("СГДНалПер/ДолгНП");
			var долгНА = rootNode.GetSingleNode("СГДНалПер/ДолгНА");
			if(сумма > 0)
			{
				SetDecimalValue(долгНП, сумма);
				SetEmptyValue(долгНА);
			}
			else if(сумма < 0)
			{
				SetDecimalValue(долгНА, -сумма);
				SetEmptyValue(долгНП);
			}
			else
			{
				SetEmptyValue(долгНА);
				SetEmptyValue(долгНП);
			}
		}

		/// <summary>
		/// Math.Round defaults to banker's rounding, so the small offset makes an exact .5 round
		/// up: 2.5 becomes 3 rather than 2.
		/// </summary>
		private static int ToInt(decimal value)
		{
			return (int)Math.Round(value + 0.00001m);
		}

		private static string ToString(decimal value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Unchanged values are neither rewritten nor reported. New values are stored in invariant
		/// culture, with a dot as the decimal separator.
		/// </summary>
		private void SetDecimalValue(DataTreeNode treeNode, decimal value)
		{
			if (treeNode.DecimalValue == value)
				return;
			treeNode.Value = ToString(value);
			recalculated.Add(treeNode.XPath);
		}

		private void SetDecimalValue(string nodeXPath, decimal value)
		{
			SetDecimalValue(rootNode.GetSingleNode(nodeXPath), value);
		}

		/// <summary>
		/// A node that is already empty is not reported again.
		/// </summary>
		private void SetEmptyValue(DataTreeNode treeNode)
		{
			if (treeNode.Value == string.Empty)
				return;
			treeNode.Value = string.Empty;
			recalculated.Add(treeNode.XPath);
		}

		private decimal GetDecimalValue(string xPath)
		{
			return GetDecimalValue(rootNode, xPath);
		}

		private static decimal GetDecimalValue(DataTreeNode treeNode, string xPath)
		{
			return treeNode.GetSingleNode(xPath).Return(node => node.DecimalValue, 0.00m);
		}

		private static int GetIntValue(DataTreeNode treeNode, string xPath)
		{
			return treeNode.GetSingleNode(xPath).Return(node => node.IntValue, 0);
		}

		private int GetIntValue(string xPath)
		{
			return GetIntValue(rootNode, xPath);
		}

		private static decimal PositiveOrZero(decimal value)
		{
			return value <= 0 ? 0 : value;
		}

		private static int PositiveOrZero(int value)
		{
			return value <= 0 ? 0 : value;
		}
	}
}
