/*
 * Checks dates written as DD.MM.YYYY. The text must match the pattern and form a real calendar
 * date. Instances built from a schema node also require that the date not lie after the current
 * moment, while instances built from a TypeDescription skip that test.
 */
using System;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.FastChecker;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class DateType : AtomType
    {
        private const string pattern = @"^\d{2}\.\d{2}\.\d{4}$";
        private readonly bool compareWithCurrentDate;
        private readonly Regex regEx;

        public DateType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
            compareWithCurrentDate = true;
            regEx = new Regex(pattern);
        }

        public DateType(TypeDescription typeDescription)
            : base(typeDescription)
        {
            regEx = new Regex(pattern);
            compareWithCurrentDate = false;
        }

        protected override string TypeSpecificDefaultValue
        {
            // The custom format writes '.' literally, so this default matches the pattern checked
            // below.
            get { return DateTime.Today.ToString("dd.MM.yyyy"); }
        }

        protected override CheckResult CheckValue(string value)
        {
            if (regEx.IsMatch(value))
            {
                try
                {
                    string[] dateParts = value.Split('.');

                    // The parts are day, month and year. For example, "31.02.2020" passes the
                    // pattern, but the DateTime constructor throws ArgumentOutOfRangeException,
                    // which is caught below and reported as an invalid date.
                    var date = new DateTime(IntValue(dateParts[2]),
                                            IntValue(dateParts[1]),
                                            IntValue(dateParts[0]));

                    if (compareWithCurrentDate)
                    {
                        // The parsed date is at midnight, so today is never after DateTime.Now and
                        // passes, while tomorrow fails.
                        int dateCompareResult = date.CompareTo(DateTime.Now);
                        if (dateCompareResult > 0)
                        {
                            return new CheckResult("Дата должна быть не больше текущей", ErrorLevel.Error);
                        }
                    }

                    return new CheckResult();
                }
                catch (ArgumentOutOfRangeException)
                {
                    return new CheckResult("Значение " + value + " не является корректным значением даты", ErrorLevel.Error);
                }
            }
            return new CheckResult("Значение даты не соответствует формату (ДД.ММ.ГГГГ)", ErrorLevel.Error); //у атрибута даты ограничим регуляркой длину года до 4 символов
        }

        private int IntValue(string datePart)
        {
            return Int32.Parse(datePart);
        }
    }
}
