/*
 * Date type whose strings use the dd.MM.yyyy form. Normalize pads day and month to two digits,
 * Check requires the exact pattern and a real calendar date, and String2Object parses with a
 * format info set to that pattern.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class DateType : DataType
	{
		private readonly DateTimeFormatInfo dateTimeFormatInfo;
		public DateType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, true)
		{
			dateTimeFormatInfo = new DateTimeFormatInfo();
			dateTimeFormatInfo.DateSeparator = ".";
			dateTimeFormatInfo.ShortDatePattern = "dd.MM.yyyy";
		}

		public override string Object2String(object value)
		{
			return Normalize(((DateTime)value).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
		}

		public override object String2Object(string value)
		{
			// An allowed empty value becomes the string "" rather than a DateTime, so callers
			// receive one of two types.
			return AllowEmptyValue(value) ? (object)"" : Convert.ToDateTime(value, dateTimeFormatInfo);
		}

		/// <summary>
		/// Pads only when there are exactly three dot-separated parts. For example, "1.2.2020"
		/// becomes "01.02.2020", the year is kept as typed, and a non-numeric day or month leaves
		/// the value unchanged.
		/// </summary>
		protected override string EmptylessNormalize(string value)
		{
			try
			{
				string[] splitValues = value.Split(new[] { '.' });
				if (splitValues.Length == 3)
					return string.Format("{0:00}.{1:00}.{2}", int.Parse(splitValues[0]), int.Parse(splitValues[1]), splitValues[2]);
			}
			catch (FormatException)
			{
				return value;
			}
			return value;
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			var re = new Regex(@"^\d{2}\.\d{2}\.\d{4}$");
			if (!re.IsMatch(value))
				return new CheckResult("Значение даты " + value + " не соответствует формату (ДД.ММ.ГГГГ)", ErrorLevel.Error);

			// The pattern alone accepts "31.02.2020"; parsing then rejects it as not a real date.
			try
			{
				Convert.ToDateTime(value, dateTimeFormatInfo);
				return new CheckResult();
			}
			catch (FormatException)
			{
				return new CheckResult("Значение " + value + " не является корректным значением даты", ErrorLevel.Error);
			}
		}
	}
}
