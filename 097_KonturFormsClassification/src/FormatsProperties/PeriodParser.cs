/*
 * Parses period codes of the form modifiers-period-number. The first two parts are base-2 bit
 * strings and the third part is decimal. Empty parts read as 0 and parts past the third are
 * ignored. The throwing variants wrap TryParsePeriodsString and raise InvalidOperationException on
 * failure.
 */
using System;

namespace Kontur.FormsClassification.FormatsProperties
{
	public static class PeriodParser
	{
		public static void ParsePeriodsString(string code, out PeriodsEnum period, out PeriodModifiersEnum periodModifiers, out int periodNumber)
		{
			if (!TryParsePeriodsString(code, out period, out periodModifiers, out periodNumber))
				throw new InvalidOperationException($"Not able to parse period from string '{code}'");
		}

		public static int GetPeriodNumberFromCode(string code)
		{
			int periodNumber;
			PeriodsEnum period;
			PeriodModifiersEnum periodModifiers;
			if (!TryParsePeriodsString(code, out period, out periodModifiers, out periodNumber))
				throw new InvalidOperationException($"Not able to parse period from string '{code}'");

			return periodNumber;
		}

		public static bool TryParsePeriodsString(string code, out PeriodsEnum period, out PeriodModifiersEnum periodModifiers, out int periodNumber)
		{
			// Outputs start as NullPeriod, NullPeriodModifier and 0. Parsing returns false at the
			// first part that fails, so later parts are never read.
			period = PeriodsEnum.NullPeriod;
			periodModifiers = PeriodModifiersEnum.NullPeriodModifier;
			periodNumber = 0;
			if (string.IsNullOrEmpty(code))
				return false;

			var captions = code.Split('-');
			if (captions.Length < 3)
				return false;
			if (!EnumParser.TryParseEnum(string.IsNullOrEmpty(captions[0]) ? "0" : captions[0], out periodModifiers, 2)) //received string stays as bits
				return false;
			if (!EnumParser.TryParseEnum(string.IsNullOrEmpty(captions[1]) ? "0" : captions[1], out period, 2, checkSingle: true)) //received string stays as bits.
				return false;
			// A yearly code keeps periodNumber 0, whatever its third part holds.
			if ((period & PeriodsEnum.Year) == 0)
			{
				if (!EnumParser.TryParseToInt(string.IsNullOrEmpty(captions[2]) ? "0" : captions[2], 10, out periodNumber))
					return false;
			}

			return true;
		}
	}
}
