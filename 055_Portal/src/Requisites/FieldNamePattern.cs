/*
 * Wraps a wildcard field-name pattern in an anchored, case-insensitive compiled regex. Equality
 * and hashing use only the original pattern text.
 */
using System.Text.RegularExpressions;

namespace Portal.Requisites
{
    public class FieldNamePattern
    {
        private readonly Regex patternExpression;

        public FieldNamePattern(string pattern)
        {
            Pattern = pattern;
            pattern = pattern.Replace("*", ".*").Replace("<>", "[^/]*");
            pattern = "^" + pattern + "$";
            patternExpression = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }

        public string Pattern { get; }

        public bool Matches(string fieldName)
        {
            return patternExpression.IsMatch(fieldName);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            if (this == obj)
                return true;
            // The exact type check makes a subclass instance unequal to a base instance with the
            // same Pattern.
            if (obj.GetType() != GetType())
                return false;
            return Equals((FieldNamePattern)obj);
        }

        public override int GetHashCode()
        {
            if (Pattern == null)
                return 0;
            return Pattern.GetHashCode();
        }

        protected bool Equals(FieldNamePattern other)
        {
            return string.Equals(Pattern, other.Pattern);
        }
    }
}
