/*
 * Decimal number type with configured limits on integral and fractional digit counts. One regex
 * matches the strings, allowing a leading minus and either '.' or ',' as the separator. Check
 * enforces the digit limits, and Normalize rounds to the fractional length and pads with zeros.
 * Conversions use a shared static format info whose separator is '.'.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class NumberType : DataType
	{
		private static readonly NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
		/// <summary>
		/// Group 2 holds the integral digits and group 3 the fractional digits, which is empty when
		/// there is no separator. The sign is not counted toward the limits, but leading zeros are.
		/// </summary>
		private static readonly Regex reNumber = new Regex(@"^(-)?(\d+)(?:[\.,](\d+))?$");
		private readonly int fractionalLength;
		private readonly int integralLength;

		public NumberType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, true)
		{
			numberFormatInfo.NumberDecimalSeparator = ".";
			// Both limits default to 0 when their attributes are missing.
			integralLength = 0;
			string ilAttribute = schemaTreeNode.GetAttribute("integral_length");
			if (ilAttribute.Length > 0)
				integralLength = Convert.ToInt32(ilAttribute);
			fractionalLength = 0;
			string flAttribute = schemaTreeNode.GetAttribute("fractional_length");
			if (flAttribute.Length > 0)
				fractionalLength = Convert.ToInt32(flAttribute);
		}

		public override string DefaultValue
		{
			// With a fractional length of 2, this yields "0.00".
			get { return Normalize("0"); }
		}

		public override string Object2String(object value)
		{
			return Normalize(Convert.ToString(value, numberFormatInfo));
		}

		public override object String2Object(string value)
		{
			try
			{
				if (value == "") return 0m; // Работает кривое преобразование из пустой строки в число!!!
				if (!ParseNumberString(value).Success) // Работает еще более кривое преобразование +12,21 в 12,21 И -13,21 в 13,21
					throw new Exception();
				// The comma is replaced because the format info only knows '.'. Any failure,
				// including one from this conversion, is rethrown as TypeMismatchException.
				return Convert.ToDecimal(value.Replace(',', '.'), numberFormatInfo);
			}
			catch (Exception)
			{
				throw new TypeMismatchException("Строка '" + value + "' не преобразовалась в число");
			}
		}

		protected override string EmptylessNormalize(string value)
		{
			// Values that fail the regex are returned unchanged. The comma is replaced before
			// normalizing, so "1,5" with a fractional length of 2 becomes "1.50".
			return ParseNumberString(value).Success ? NormalizeNumber(value.Replace(',', '.')) : value;
		}


		protected override CheckResult EmptylessAllowValue(string value)
		{
			ParsedNumber pi = ParseNumberString(value);
			if (!pi.Success)
				return new CheckResult("Нарушен формат числа.", value, ErrorLevel);
			if (pi.IntegralPart.Length > integralLength)
				return new CheckResult("Превышена допустимая длина " + integralLength + " в целой части числа.", value, ErrorLevel);
			if (pi.FractionalPart.Length > fractionalLength)
				return new CheckResult("Превышена допустимая длина " + fractionalLength + " в дробной части числа.", value, ErrorLevel);
			return new CheckResult();
		}

		protected internal override decimal Distance(object obj)
		{
			var value = (decimal)obj;
			// With a fractional length of 2, 1.234 rounds to 1.23, giving a distance of 0.004.
			return Math.Abs(value - Normalize(value));
		}

		private ParsedNumber ParseNumberString(string value)
		{
			Match m = reNumber.Match(value);
			if (!m.Success)
				return new ParsedNumber();
			return new ParsedNumber(m.Groups[2].Value, m.Groups[3].Value);
		}

		public string NormalizeNumber(string value)
		{
			decimal realValue = Convert.ToDecimal(value, numberFormatInfo);
			string normalizedResult = Convert.ToString(Normalize(realValue), numberFormatInfo);
			ParsedNumber pi = ParseNumberString(normalizedResult);
			// If the rounded value no longer fits the limits, the input is returned as given
			// instead of a partly normalized string.
			if (!(pi.Success && pi.IntegralPart.Length <= integralLength && pi.FractionalPart.Length <= fractionalLength))
				return value;
			// Pads the fractional part to exactly fractionalLength digits, adding the point when
			// it is missing.
			if (fractionalLength > 0)
			{
				if (pi.FractionalPart.Length == 0)
					normalizedResult += ".";
				normalizedResult += new string('0', fractionalLength - pi.FractionalPart.Length);
			}
			return normalizedResult;
		}

		/// <summary>
		/// Scales up by 10 per fractional digit, floors, and adds one when the remainder is at
		/// least 0.5, so halves round upward. For example, 1.235 becomes 1.24 and -1.235 becomes
		/// -1.23.
		/// </summary>
		private decimal Normalize(decimal number)
		{
			decimal succ;
			for (var i = 0; i < fractionalLength; i++)
				number *= 10;
			succ = decimal.Floor(number);
			if (number - succ >= 0.5m)
				succ += 1;
			number = succ;
			for (var i = 0; i < fractionalLength; i++)
				number /= 10;
			return number;
		}

		#region Nested type: ParsedNumber

		private class ParsedNumber
		{
			public ParsedNumber()
			{
				Success = false;
			}

			public ParsedNumber(string integralPart, string fractionalPart)
			{
				Success = true;
				IntegralPart = integralPart;
				FractionalPart = fractionalPart;
			}

			public bool Success { get; }
			public string IntegralPart { get; }
			public string FractionalPart { get; }
		}

		#endregion
	}
}
