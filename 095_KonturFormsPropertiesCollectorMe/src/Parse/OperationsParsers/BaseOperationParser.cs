/*
 * Shared base for the parsers that turn one XML element into an IOperation. Each subclass passes a
 * fixed element name as its marker, and Matches compares that marker with the element's local
 * name, so the namespace is ignored. The factory and ANTLR processor are kept for subclasses,
 * which lets a parser hand its child elements back to the factory for recursive parsing.
 * GetValueType is a static helper that maps an element's 'type' attribute to a ValueType.
 */
using System;
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    /// <summary>
    /// Базовый построитель операций
    /// </summary>
    internal abstract class BaseOperationParser : IOperationParser
    {
        /// <summary>
        /// This is the element name the parser handles. If two parsers had the same marker, the
        /// factory's single-match lookup would throw.
        /// </summary>
        private readonly string marker;

        protected readonly IOperationParserFactory operationFactory;
        protected readonly IAntlrProcessor antlrProcessor;

        /// <summary>
        /// Создает операцию
        /// </summary>
        public abstract IOperation Create(XElement element);

        protected BaseOperationParser(string marker, IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
        {
            this.marker = marker;
            this.operationFactory = operationFactory;
            this.antlrProcessor = antlrProcessor;
        }

        /// <summary>
        /// Проверяет, что элемент является выражением
        /// </summary>
        public bool Matches(XElement element)
        {
            return element.Name.LocalName == marker;
        }

        public static ValueType GetValueType(XElement element, ValueType defaultType = ValueType.Decimal)
        {
            var typeName = element.Attribute("type")?.Value;
            // A missing attribute yields the caller's default, which is Decimal unless another is
            // given. For example, an element with no 'type' gives Decimal, and type="date" gives
            // Date.
            if (typeName == null)
            {
                return defaultType;
            }
            switch (typeName)
            {
                case "string":
                    return ValueType.String;
                case "fraction":
                    return ValueType.Fraction;
                case "date":
                    return ValueType.Date;
                case "decimal":
                    return ValueType.Decimal;
                case "bool":
                    return ValueType.Bool;
                case "jsonObject":
                    return ValueType.JsonObject;
                case "jsonList":
                    return ValueType.JsonList;
                case "jsonHashSet":
                    return ValueType.JsonHashSet;
                // An unrecognised name throws instead of falling back to the default. The match is
                // case-sensitive, so "String" fails here.
                default:
                    throw new ArgumentException($"Неизвестный тип (атрибут 'type') для операции '{element.Name.LocalName}': {typeName}");
            }
        }
    }
}
