/*
 * Parses a const element into a ConstOperation holding a literal. The parser requires a value
 * attribute and gets the type from the base class's GetValueType. It then checks the text against
 * that type and stores it in the matching field of a new OperationResult. Any type outside string,
 * decimal, fraction, date and bool is rejected, so a bad literal fails while the rules load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    /// <summary>
    /// &lt;const value="..." type="string|decimal|fraction|date|bool"/&gt;: a literal value
    /// (decimal by default; a date is written dd.MM.yyyy).
    /// </summary>
    internal class ConstOperationParser : BaseOperationParser
    {
        public ConstOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("const", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Only a missing attribute throws. value="" passes this check and is then parsed like
            // any other text for its type.
            var value = element.Attribute("value")?.Value;
            if (value == null)
                throw new InvalidOperationException("У элемента 'const' должен быть атрибут 'value'");
            var type = GetValueType(element);
            // The parameterless constructor gives the result type Unknown. Only the field matching
            // the type is set below, and the other fields keep their defaults.
            var result = new OperationResult();
            switch (type)
            {
                // Text is the same enum value as String, so this case handles both names.
                case ValueType.String:
                    result.stringValue = value;
                    break;
                case ValueType.Decimal:
                // Fraction has no field of its own and is stored in decimalValue, like Decimal.
                case ValueType.Fraction:
                    if (!DecimalParser.TryParseDecimal(value, out result.decimalValue))
                        throw new InvalidOperationException($"Значение '{value}' элемента 'const' не является числом");
                    break;
                case ValueType.Date:
                    // The format is exact with invariant culture: two-digit day and month,
                    // four-digit year, dot separators. A one-digit day or a slash separator fails.
                    if (!DateTime.TryParseExact(value, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result.dateValue))
                        throw new InvalidOperationException($"Значение '{value}' элемента 'const' не является датой dd.MM.yyyy");
                    break;
                case ValueType.Bool:
                    // bool.TryParse accepts "true" and "false" in any letter case, with
                    // surrounding spaces, but not "1" or "0".
                    if (!bool.TryParse(value, out result.boolValue))
                        throw new InvalidOperationException($"Значение '{value}' элемента 'const' не является bool");
                    break;
                // Json, Var, Variable and PrivateSet types reach this case and throw.
                default:
                    throw new InvalidOperationException($"Тип '{type}' не поддерживается в элементе 'const'");
            }

            // The declared type is passed along with the result, so Decimal and Fraction stay
            // distinguishable even though they share a field.
            return new ConstOperation(result, type);
        }
    }
}
