/*
 * Holds a phone number in its original text and a normalized form that assumes Russian
 * conventions, and derives dialer, international, legacy and search forms from the normalized one.
 * A leading '+' marks an international number; anything else is treated as an inner number. The
 * chosen MobileNumberFormat decides what Format returns.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.Common
{
    public readonly struct PhoneNumber
    {
        public MobileNumberFormat MobileNumberFormat { get; init; }
        public string AsIs { get; }
        public string Normalized { get; }

        /// <summary>
        /// Removes spaces, parentheses and hyphens. Null or empty input is returned unchanged.
        /// </summary>
        public static string Normailze(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
                return phoneNumber;
            phoneNumber = string.Join("", phoneNumber.Trim().Split(' ', '(', ')', '-'));
            if (phoneNumber.Length == 0)
                return phoneNumber;
            if (phoneNumber.StartsWith('+')) // +7(XXX)123-45-67
                return phoneNumber;
            // Any leading 8 becomes +7 whatever the length, so "8123" becomes "+7123".
            if (phoneNumber[0] == '8') // 8(XXX)123-45-67
                return $"+7{phoneNumber[1..]}";
            if (phoneNumber[0] == '7') // 7(XXX)123-45-67
            {
                // A leading 7 counts as a country code only with exactly 11 digits; otherwise the
                // number is kept as it is.
                if (phoneNumber.Length != 11)
                    return phoneNumber;
                return $"+{phoneNumber}";
            }
            if (phoneNumber.Length == 10) // (XXX)123-45-67
                return $"+7{phoneNumber}";

            // Other inputs, such as a short extension "1234", stay without '+', so IsInner is true
            // for them.
            return phoneNumber;
        }

        public static PhoneNumber? From(string phoneNumber)
        {
            // Returns null instead of throwing for null or empty input, and uses the default
            // ForDealer format.
            return string.IsNullOrEmpty(phoneNumber) ? null : new PhoneNumber(phoneNumber);
        }

        public PhoneNumber(string phoneNumber, MobileNumberFormat format = MobileNumberFormat.ForDealer)
        {
            if (string.IsNullOrEmpty(phoneNumber))
                throw new ArgumentException("Пустой номер телефона");

            MobileNumberFormat = format;
            AsIs = phoneNumber;
            Normalized = Normailze(phoneNumber);
        }

        /// <summary>
        /// "8 (912) 123-45-67" prints as "8 (912) 123-45-67 [+79121234567]". A default instance
        /// prints as "", because both strings are null.
        /// </summary>
        public override string ToString() => AsIs == Normalized ? Normalized ?? "" : $"{AsIs} [{Normalized}]";

        public bool IsInner => !Normalized.StartsWith('+');

        public bool IsRussian => Normalized.StartsWith("+7");

        /// <summary>
        /// "+79121234567" becomes "89121234567".
        /// </summary>
        public string AsRussian => IsRussian ? $"8{Normalized[2..]}" : throw new InvalidOperationException("Номер не в российском формате");

        public string AsInternational => !IsInner ? Normalized[1..] : throw new InvalidOperationException("Номер во внутренем формате");

        /// <summary>
        /// Russian numbers use the 8-prefixed form, inner numbers keep the original text, and other
        /// numbers drop the '+'.
        /// </summary>
        public string AsLegacy =>
            IsRussian ? AsRussian :
            IsInner? AsIs : AsInternational;

        /// <summary>
        /// "+79121234567" becomes "89121234567". A number that matches no branch is returned
        /// normalized.
        /// </summary>
        public string ForDialer =>
            Normalized.StartsWith("+7") ? $"8{Normalized[2..]}"
            : Normalized.StartsWith("7") && Normalized.Length == 11 ? $"8{Normalized[1..]}"
            : Normalized.Length == 10 ? $"8{Normalized}"
            : Normalized;

        public string Format()
        {
            switch (MobileNumberFormat)
            {
                case MobileNumberFormat.ForDealer: return ForDialer;
                // Inner numbers have no '+' to drop, so they are returned normalized instead of
                // throwing.
                case MobileNumberFormat.International: return IsInner ? Normalized : AsInternational;
                case MobileNumberFormat.Normalized: return Normalized;
                // Format values not listed above return the original text.
                default: return AsIs;
            }
        }

        public IReadOnlyCollection<string> GetSearchVariants()
        {
            // The original text is always first, and duplicates are skipped. "8 912 123-45-67"
            // yields ["8 912 123-45-67", "+79121234567", "89121234567", "79121234567"].
            var res = new List<string>(4) { AsIs };
            Add(res, Normalized);
            if (IsRussian)
                Add(res, AsRussian);
            if (!IsInner)
                Add(res, AsInternational);

            return res;
        }

        void Add(List<string> result, string phoneNumber)
        {
            if (!result.Contains(phoneNumber))
                result.Add(phoneNumber);
        }
    }
}
