/*
 * Splits a 'choose' element into ordered (condition, body) pairs, lazily as the caller enumerates.
 * Each 'if' or 'elseIf' must be followed by a 'then', which yields the pair. An 'else' yields a
 * pair with a null condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal static class ChooseParser
    {
        /// <summary>
        /// Because this is an iterator, all validation, including the child-count check, runs only
        /// when the result is enumerated, not when Parse is called.
        /// </summary>
        public static IEnumerable<(XElement condition, XElement body)> Parse(XElement choose)
        {
            if (choose.Elements().Count() < 2)
                throw new InvalidOperationException(
                    "Элемент 'choose' должен иметь больше 1 ребенка: 'if', 'elseIf', 'then' или 'else'");

            XElement condition = null;
            foreach (var element in choose.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "if":
                    case "elseIf":
                        // Two conditions in a row, such as 'if' followed by 'elseIf' with no
                        // 'then' between them, are rejected.
                        if (condition != null)
                            throw new InvalidOperationException("Не может быть два 'if' подряд");
                        condition = element;
                        break;
                    case "then":
                        if (condition == null)
                            throw new InvalidOperationException("Перед 'then' должен быть 'if' или 'elseIf'");
                        yield return (condition, element);
                        // The pending condition is cleared so the next 'then' needs a fresh 'if'
                        // or 'elseIf'.
                        condition = null;
                        break;
                    case "else":
                        yield return (null, element);
                        break;
                    default:
                        throw new InvalidOperationException("Один из детей элемента 'choose' " +
                                                            $"('{element.Name.LocalName}') не является " +
                                                            "'if', 'elseIf', 'then' или 'else'");
                }
            }
        }
    }
}
