using System;

namespace Kontur.Forms.PropertiesCollector.Common.Interoperability
{
    /// <summary>
    /// Counts of the significant digits of a number, as the rules check sizes of amounts: of the
    /// integer part, of the fraction (trailing zeros dropped) and of both. Null stays null.
    /// </summary>
    public static class DecimalDigits
    {
        public static decimal? GetInteger(decimal? value)
        {
            if (value == null)
                return null;
            var integer = Math.Truncate(Math.Abs(value.Value));
            return integer == 0 ? 1 : integer.ToString("0", System.Globalization.CultureInfo.InvariantCulture).Length;
        }

        public static decimal? GetFraction(decimal? value)
        {
            if (value == null)
                return null;
            var text = (Math.Abs(value.Value) / 1.000000000000000000000000000000000m).ToString(System.Globalization.CultureInfo.InvariantCulture);
            var point = text.IndexOf('.');
            return point < 0 ? 0 : text.Length - point - 1;
        }

        public static decimal? GetTotal(decimal? value) => value == null ? null : GetInteger(value) + GetFraction(value);
    }
}
