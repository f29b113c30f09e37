/*
 * Parses "*", "n" or "n-m" into Begin, End and Length. "*" means 1 to 500, a single number gives
 * Begin = End, and "2-7" gives Length 6. Null throws ArgumentNullException, while bad text or
 * Begin above End throws ArgumentException.
 */
using System;
using System.Text.RegularExpressions;

namespace TelnoVik.LIT.DOM
{
	public class Range
	{
		private const string pattern = @"^(?<begin>[0-9]\d*)(-(?<end>[0-9]\d*))?$";

		public Range(string strRange)
		{
			if (strRange == null)
				throw new ArgumentNullException("strRange");
			if(strRange == "*")
			{
				Begin = 1;
				End = 500;
				return;
			}
			var m = Regex.Match(strRange, pattern);
			if(!m.Success)
				throw new ArgumentException("Неверный формат (" + strRange + ")", "strRange");
			Begin = int.Parse(m.Groups["begin"].Value);
			End = m.Groups["end"].Value == string.Empty ? Begin : int.Parse(m.Groups["end"].Value);
			if(Begin > End)
				throw new ArgumentException("Начальный индекс диапазона должен быть меньше конечного (" + strRange + ")", "strRange");
		}

		public int Begin { get; private set; }

		public int End { get; private set; }

		public int Length
		{
			get { return End - Begin + 1; }
		}
	}
}
