/*
 * Parses an indicator code (a 13-character name, optionally followed by "/page/row") into section,
 * row name, column, page and row number, and defines two orderings over the result. Equality and
 * hashing use only the code string and the runtime type. ActivityAllForms sorts by page, section,
 * row name, row number and name. ActivityStatistics sorts by row name, row number and column, and
 * its IsSameRow groups consecutive statistics activities into one row.
 */
using System;

namespace TelnoVik.LIT.DOM
{
    public abstract class Activity : IComparable
    {
        /// <summary>
        /// Each subclass supplies its own order; the sorted lists in the scanners rely on this
        /// comparison, not on Equals.
        /// </summary>
        public abstract int CompareTo(object obj);

        public Activity(string code, string value)
        {
            Code = code;
            Value = value;
            PageNumber = 0;
            RowNumber = 0;
            // Substrings below are taken from the whole code, which means from the 13-character
            // name; e.g. "П000010000202/1/3" gives section "00001", row name "00002", column 2,
            // page 1 and row 3. Character 0 is not stored separately.
            var parts = code.Split('/');
            // Only one part (page and row stay 0) or three parts are accepted; any other count, or
            // a name that is not exactly 13 long, throws. A non-numeric column, page or row fails
            // in int.Parse.
            if((3 != parts.Length && 1 != parts.Length) || 13 != parts[0].Length)
                throw new Exception("Показатель имеет неверный формат: " + code);
            Name = parts[0];
            SectionName = code.Substring(1, 5);
            RowName = code.Substring(6, 5);
            ColumnNumber = int.Parse(code.Substring(11, 2));
            if(3 == parts.Length)
            {
                PageNumber = int.Parse(parts[1]);
                RowNumber = int.Parse(parts[2]);
            }
        }

        public string Code { get; }

        public string Value { get; }

        public string Name { get; }

        public string SectionName { get; }

        public string RowName { get; }

        public int ColumnNumber { get; }

        public int PageNumber { get; }

        public int RowNumber { get; }

        public override string ToString()
        {
            return "Показатель: " + Code + "; Значение: " + Value;
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
                return false;
            // Objects of different subclasses are never equal, even with the same code.
            if(GetType() != obj.GetType())
                return false;
            var other = (Activity) obj;
            return Code == other.Code;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }
    }

    public class ActivityAllForms : Activity
    {
        public ActivityAllForms(string code, string value)
            : base(code, value)
        {
        }

        /// <summary>
        /// Order is page, then section, row name and row number, with the 13-character name as the
        /// final tie-break. Two activities therefore compare equal only when name, page and row
        /// number all match.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var activity = obj as ActivityAllForms;
            if(activity == null)
                throw new ArgumentException(obj + " is not FieldCode");
            var compareResult = PageNumber.CompareTo(activity.PageNumber);
            if(compareResult != 0)
                return compareResult;
            compareResult = string.Compare(SectionName, activity.SectionName, StringComparison.Ordinal);
            if(compareResult != 0)
                return compareResult;
            compareResult = string.Compare(RowName, activity.RowName, StringComparison.Ordinal);
            if(compareResult != 0)
                return compareResult;
            compareResult = RowNumber.CompareTo(activity.RowNumber);
            if(compareResult != 0)
                return compareResult;
            return string.Compare(Name, activity.Name, StringComparison.Ordinal);
        }
    }

    public class ActivityStatistics : Activity
    {
        public ActivityStatistics(string code, string value)
            : base(code, value)
        {
        }

        public string GetValue(string quote)
        {
            return quote + Value + quote;
        }

        /// <summary>
        /// Rows match on row name. A negative row number on both sides means the row is not
        /// numbered, so any two such activities share a row. Mixed signs throw. 0 against -1 gives
        /// product 0, so that pair reaches the final comparison and differs.
        /// </summary>
        public bool IsSameRow(ActivityStatistics other)
        {
            if(RowName != other.RowName)
                return false;
            if(RowNumber*other.RowNumber < 0)
                throw new Exception(string.Format("Показатели из одной строки имееют разную структуру ({0}, {1})", ToString(), other));
            if(RowNumber < 0)
                return true;
            return RowNumber == other.RowNumber;
        }

        public override int CompareTo(object obj)
        {
            // Null sorts before this; comparing with another type is rejected.
            if(obj == null) return 1;
            if(obj.GetType() != GetType())
                throw new ArgumentException();
            var compareWith = (ActivityStatistics) obj;
            var compareResult = string.Compare(RowName, compareWith.RowName, StringComparison.Ordinal);
            if(compareResult != 0)
                return compareResult;
            if(RowNumber*compareWith.RowNumber < 0)
                throw new Exception(string.Format("Показатели из одной строки имеют разную структуру ({0}, {1})", ToString(), compareWith));
            // Only -1 on this side skips row numbers; e.g. two activities in row "00002" with row
            // -1 are ordered by column alone.
            if(-1 != RowNumber)
            {
                compareResult = RowNumber.CompareTo(compareWith.RowNumber);
                if(compareResult != 0)
                    return compareResult;
            }

            return ColumnNumber.CompareTo(compareWith.ColumnNumber);
        }
    }
}
