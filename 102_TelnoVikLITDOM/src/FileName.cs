/*
 * Builds report file names from recipient codes, ИНН, an optional КПП, the year and a sequence
 * number. Lengths and the number's range are validated first, and bad input throws
 * ArgumentException or ArgumentNullException.
 */
using System;

namespace TelnoVik.LIT.DOM
{
	public static class FileName
	{
		public static string GetFileName(string imnsCode, string mriCode, string инн, string кпп, int year, int number)
		{
			if (инн == null) throw new ArgumentNullException("инн");
			if (imnsCode == null) throw new ArgumentNullException("imnsCode");

			if (imnsCode.Length != 4)
				throw new ArgumentException("Длина кода получателя информации должна быть 4 знака (значение: '" + imnsCode + "')", "imnsCode");

			// A null, empty or "0" mriCode falls back to imnsCode, so both four-character codes
			// appear even when only one is known.
			if (string.IsNullOrEmpty(mriCode) || mriCode == "0") mriCode = imnsCode;
			if (mriCode.Length != 4)
				throw new ArgumentException("Длина кода получателя информации должна быть 4 знака (значение: '" + mriCode + "')", "mriCode");

			if (инн.Length != 10 && инн.Length != 12)
				throw new ArgumentException("Длина ИНН должна быть 10 или 12 знаков (значение: '" + инн + "')", "инн");

			if (кпп != null && кпп.Length != 9)
				throw new ArgumentException("Длина КПП должна быть 9 знаков (значение: '" + кпп + "')", "кпп");

			if (number >= 100000000 || number <= 0)
				throw new ArgumentException(string.Format("Порядковый номер должен быть больше 0 и меньше 100 000 000 (значение: '{0}')", number), "number");

			// Example: ИНН 1234567890, no КПП, imnsCode 1111, mriCode "0", a year ending in 7 and
			// number 42 give O1234567890_11111111_07_00000042.txt.
			return string.Format("{0}{1}_{2}{3}{4}_{5:00}_{6:00000000}.txt", 'O', инн, Кпп(кпп), mriCode, imnsCode, year % 100, number);
		}

		public static string GetOldFileName(string инн, string кпп, int year, int number)
		{
			if (инн == null) throw new ArgumentNullException("инн");

			if (инн.Length != 10 && инн.Length != 12)
				throw new ArgumentException("Длина ИНН должна быть 10 или 12 знаков (значение: '" + инн + "')", "инн");

			if (кпп != null && кпп.Length != 9)
				throw new ArgumentException("Длина КПП должна быть 9 знаков (значение: '" + кпп + "')", "кпп");

			if (number >= 1000000 || number <= 0)
				throw new ArgumentException(string.Format("Порядковый номер должен быть больше 0 и меньше 1 000 000 (значение: '{0}')", number), "number");

			// Same shape without the codes and with six number digits, so the values above give
			// O1234567890_07_000042.txt.
			return string.Format("{0}{1}_{2}{3:00}_{4:000000}.txt", 'O', инн, Кпп(кпп), year % 100, number);
		}

		/// <summary>
		/// A present КПП gets a trailing underscore. A null one adds nothing, so the underscore
		/// after ИНН is then the only separator.
		/// </summary>
		private static string Кпп(string кпп)
		{
			if (кпп == null)
				return "";
			return кпп + "_";
		}
	}
}
