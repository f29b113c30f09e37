/*
 * Verifies the check digits of 10- and 12-digit INN values, and lets any other length pass. Each
 * check digit equals the weighted sum of the leading digits, mod 11, mod 10.
 */
using System.Linq;

namespace TelnoVik.LIT.DOM
{
	internal static class ControlDigitChecker
	{
		public static bool CheckInn(string value)
		{
			switch (value.Length)
			{
				case 10:
					return CheckInn10(value);
				case 12:
					return CheckInn12(value);
				default:
					return true;
			}
		}

		private static bool CheckInn10(string value)
		{
			return CalculateAbstractChecksum(value, new[] { 2, 4, 10, 3, 5, 9, 4, 6, 8 }) == ToInt(value[9]);
		}

		private static bool CheckInn12(string value)
		{
			return CalculateAbstractChecksum(value, new[] { 7, 2, 4, 10, 3, 5, 9, 4, 6, 8 }) == ToInt(value[10])
				&& CalculateAbstractChecksum(value, new[] { 3, 7, 2, 4, 10, 3, 5, 9, 4, 6, 8 }) == ToInt(value[11]);
		}

		/// <summary>
		/// Weights apply from the first character. A non-digit makes int.Parse throw
		/// FormatException.
		/// </summary>
		private static int CalculateAbstractChecksum(string value, params int[] coefficients)
		{
			return coefficients.Select((result, i) => ToInt(value[i]) * result).Sum() % 11 % 10;
		}

		private static int ToInt(char value)
		{
			return int.Parse(value.ToString());
		}
	}
}
