/*
 * Wraps an error category enum in a class with value equality, so ErrorType instances compare by
 * category rather than by reference. Each static property returns a fresh instance. Parse and
 * AllowValue accept enum names case-insensitively and map the empty string to Unknown.
 */
using System;
using System.Linq;

namespace TelnoVik.LIT.DOM
{
    public class ErrorType
    {
        public enum InnerErrorType
        {
            Unknown,
            Schema,
            Control,
            CrossCheck,
            Sppfd,
            CrossCheckReport,
            CrossCheckReportCert,
            CrossCheckWarrant,
            CrossCheckWarrantCert,
            ActualControl
        }

        public InnerErrorType Value { get; set; }

        /// <summary>
        /// Every access creates a new object, so comparisons must use == or Equals, which compare
        /// Value, never ReferenceEquals.
        /// </summary>
        public static ErrorType Schema => new ErrorType{Value = InnerErrorType.Schema};
        public static ErrorType Control => new ErrorType{Value = InnerErrorType.Control};
        public static ErrorType CrossCheck => new ErrorType{Value = InnerErrorType.CrossCheck};
        public static ErrorType CrossCheckWarrant => new ErrorType{Value = InnerErrorType.CrossCheckWarrant};
        public static ErrorType CrossCheckWarrantCert => new ErrorType{Value = InnerErrorType.CrossCheckWarrantCert};
        public static ErrorType CrossCheckReport => new ErrorType{Value = InnerErrorType.CrossCheckReport};
        public static ErrorType CrossCheckReportCert => new ErrorType{Value = InnerErrorType.CrossCheckReportCert};
        public static ErrorType Sppfd => new ErrorType{Value = InnerErrorType.Sppfd};
        public static ErrorType ActualControl => new ErrorType{Value = InnerErrorType.ActualControl};

        public static string[] GetNames()
        {
            return Enum.GetNames(typeof(InnerErrorType));
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ErrorType);
        }

        public bool Equals(ErrorType? other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Value == other.Value;
        }

        /// <summary>
        /// Null-aware: two nulls are equal, while a null and a non-null are unequal.
        /// </summary>
        public static bool operator ==(ErrorType left, ErrorType right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ErrorType left, ErrorType right)
        {
            return !(left == right);
        }

        public static ErrorType Parse(string typeString) 
        {
            if (!AllowValue(typeString))
                throw new FormatException("Requested value " + typeString + " was not found.");
            // AllowValue has already checked the name, so this case-insensitive Enum.Parse cannot
            // fail. For example, "crosscheck" yields CrossCheck, and "" yields Unknown.
            return typeString == "" ? new ErrorType{Value = InnerErrorType.Unknown} : new ErrorType{Value = (InnerErrorType) Enum.Parse(typeof(InnerErrorType), typeString, true)};
        }

        public static bool AllowValue(string typeString)
        {
            // Compares lowercased names, so "SCHEMA" and "schema" both pass. Any other non-empty
            // string, including whitespace, is rejected.
            return typeString == "" || Enum.GetNames(typeof(InnerErrorType)).Any(levelName => levelName.ToLower() == typeString.ToLower());
        }
    }
}
