using System;
using System.Globalization;

namespace Kontur.Forms.Core.Conversions
{
    /// <summary>
    /// A size in bytes, read from text such as "512", "20 KB", "1.5MB" or "2 GB" (units of 1024).
    /// </summary>
    public struct DataSize
    {
        private static readonly string[] units = { "B", "KB", "MB", "GB", "TB" };

        public DataSize(long bytes)
        {
            Bytes = bytes;
        }

        public long Bytes { get; }

        public static bool TryParse(string value, out DataSize size)
        {
            size = default(DataSize);
            if (string.IsNullOrWhiteSpace(value))
                return false;

            var text = value.Trim();
            var unitStart = text.Length;
            // The unit is the trailing run of letters. For example, "1.5MB" splits into "1.5" and
            // "MB".
            while (unitStart > 0 && char.IsLetter(text[unitStart - 1]))
                unitStart--;

            var unit = text.Substring(unitStart).ToUpperInvariant();
            // A comma also counts as the decimal point: "1,5 KB" gives 1536.
            var number = text.Substring(0, unitStart).Trim().Replace(',', '.');
            // No unit means bytes. An unknown unit such as "K" or "KIB" makes the parse fail.
            var power = unit.Length == 0 ? 0 : Array.IndexOf(units, unit);
            if (power < 0)
                return false;
            // Only digits and a point are allowed: no sign, thousands separator or exponent, so
            // "-1" fails.
            if (!decimal.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var amount))
                return false;

            // For example, "2 GB" gives 2 × 1024³ = 2147483648.
            for (var i = 0; i < power; i++)
                amount *= 1024;
            // Math.Round on decimal rounds halves to even, so "0.5 B" gives 0 and "1.5 B" gives 2.
            // A value beyond the long range throws OverflowException here.
            size = new DataSize((long)Math.Round(amount));
            return true;
        }

        /// <summary>
        /// Always in bytes, e.g. "1536 B", which TryParse reads back to the same value.
        /// </summary>
        public override string ToString() => Bytes + " B";
    }
}
