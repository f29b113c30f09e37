/*
 * Parses enum values of T from strings or integers, mainly from binary strings where each digit is
 * one flag bit. The string entry points turn text into an int with Convert.ToInt32 in the given
 * base. They then pass it to the integer TryParseEnum, which rejects negatives and can require a
 * single set bit. That method casts only codes within the OR of all declared values. InverseEnum
 * builds the complement of a flag value from the declared members.
 */
using System;
using System.Linq;

namespace Kontur.FormsClassification.FormatsProperties
{
    public static class EnumParser
    {
        public static T ParseEnumFromBitsString<T>(this string code, string exceptionMessage = null, bool checkSingle = false)
        {
            T value;
            // An empty or null code never reaches this throw, because TryParseEnumFromBitsString
            // reports success with default(T) for it.
            if (!TryParseEnumFromBitsString(code, out value, checkSingle))
                throw new InvalidOperationException(
                    string.Format(string.IsNullOrEmpty(exceptionMessage) ? "Not able to parse enum from string '{0}'" : exceptionMessage, code));
            return value;
        }

        public static bool TryParseEnumFromBitsString<T>(string code, out T value, bool checkSingle = false)
        {
            value = default(T);

            // Unlike TryParseEnum, an empty bits string counts as success and yields default(T).
            if (string.IsNullOrEmpty(code))
                return true;

            // Base 2, so for example "101" becomes 5, the flags 1 and 4.
            return TryParseEnum(code, out value, 2, checkSingle);
        }

        public static bool TryParseEnum<T>(string code, out T value, int numBase = 10, bool checkSingle = false)
        {
            value = default(T);

            if (string.IsNullOrEmpty(code))
                return false;

            int intCode;
            if (!TryParseToInt(code, numBase, out intCode))
                return false;

            return TryParseEnum(intCode, out value, checkSingle);
        }

        /// <summary>
        /// All declared values are combined with bitwise OR to give the largest accepted
        /// flag combination.
        /// </summary>
        public static bool TryParseEnum<T>(int code, out T value, bool checkSingle = false)
        {
            value = default(T);
            var enums = Enum.GetValues(typeof(T));
            var max = enums.Cast<int>().Aggregate(0, (acc, v) => acc | v);

            if (!CheckEnumValue(code, checkSingle))
                return false;

            // A code above the combination of all declared values still returns true but leaves
            // value at default(T).
            if (code <= max)
                value = (T)(object)code;

            return true;
        }

        public static T InverseEnumNS<T>(T value)
        {
            return InverseEnum(value);
        }

        public static T InverseEnum<T>(T value)
        {
            var result = 0;

            var intValue = Convert.ToInt32(value);
            // With members 1, 2 and 4 and an input of 1, only 2 and 4 share no bits with the
            // input, so the result is 6.
            foreach (int enumValue in Enum.GetValues(typeof(T)))
                if ((intValue & enumValue) == 0)
                    result |= enumValue;

            return (T)(object)result;
        }

        public static bool TryParseToInt(string code, int numBase, out int result)
        {
            try
            {
                // Convert.ToInt32 throws on invalid digits, overflow or null. In base 2, a
                // 32-digit string with the top bit set comes out negative and is later rejected by
                // CheckEnumValue.
                result = Convert.ToInt32(code, numBase);
                return true;
            }
            catch
            {
                result = 0;
                return false;
            }
        }

        private static bool CheckEnumValue(int code, bool checkSingle)
        {
            if (code < 0)
                return false;
            // Zero is let through here because CheckSingleBit returns false for it.
            return !checkSingle || code == 0 || CheckSingleBit(code);
        }

        private static bool CheckSingleBit(int code)
        {
            var ones = false;
            // Scans from the lowest bit upward and fails on the second set bit, so 4 (100) passes
            // and 6 (110) fails.
            while (code > 0)
            {
                if ((code & 1) != 0)
                {
                    if (ones)
                        return false;
                    ones = true;
                }
                code >>= 1;
            }
            return ones;
        }
    }
}
