using System.Globalization;

namespace Kontur.Forms.Interoperability
{
    /// <summary>
    /// Reads the decimal numbers of documents and rules, written with a point or a comma.
    /// </summary>
    public static class DecimalParser
    {
        public static bool TryParseDecimal(string value, out decimal result)
        {
            result = 0;
            if (string.IsNullOrWhiteSpace(value))
                return false;
            return decimal.TryParse(value.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }
    }
}
