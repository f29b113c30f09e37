/*
 * Turns a top-level element into a properties scope. A 'property' that has no 'choose' above it
 * becomes a single-property scope. A 'choose' that contains a 'property' at any depth becomes a
 * ChoosePropertiesScope, with one case per branch from ChooseParser, in order. Properties inside
 * such branches must be direct children of 'then' or 'else', must not have 'accessModifier', and
 * must parse in Single mode. Each branch's condition must hold exactly one element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class PropertiesScopesParser : IPropertiesScopesParser
    {
        private readonly IPropertyInfoParser propertyInfoParser;
        private readonly IOperationParserFactory operationFactory;

        public PropertiesScopesParser(IPropertyInfoParser propertyInfoParser, IOperationParserFactory operationFactory)
        {
            this.propertyInfoParser = propertyInfoParser;
            this.operationFactory = operationFactory;
        }

        public IPropertiesScope Parse(XElement element)
        {
            if (IsSingleProperty(element))
                return new SinglePropertyScope(propertyInfoParser.Parse(element));
            if (IsPropertiesChoose(element))
                return ParsePropertiesChooseScope(element);
            // Parse throws for anything IsSuitable would reject, so callers should filter with
            // IsSuitable first.
            throw new InvalidOperationException($"Неизвестный элемент '{element.Name}'");
        }

        public bool IsSuitable(XElement element)
        {
            return IsSingleProperty(element) || IsPropertiesChoose(element);
        }

        private static bool IsSingleProperty(XElement element)
        {
            return element.Name.LocalName == "property" && !IsPropertyInsideChoose(element);
        }

        /// <summary>
        /// The walk starts at the element itself and climbs through each parent to the root; a
        /// 'choose' anywhere on that chain counts.
        /// </summary>
        public static bool IsPropertyInsideChoose(XElement propElement)
        {
            for (var current = propElement; current != null; current = current.Parent)
                if (current.Name.LocalName == "choose")
                    return true;
            return false;
        }

        private static bool IsPropertiesChoose(XElement element)
        {
            // Descendants searches every depth, so a 'choose' counts even when its properties sit
            // inside nested elements.
            return element.Name.LocalName == "choose"
                   && element.Descendants().Any(x => x.Name.LocalName == "property");
        }

        private IPropertiesScope ParsePropertiesChooseScope(XElement choose)
        {
            var scope = new ChoosePropertiesScope();
            // Cases are added in document order, so the scope sees the 'if' and 'elseIf' branches
            // in the same order as the XML.
            foreach (var (condition, body) in ChooseParser.Parse(choose))
            {
                var properties = new List<IPropertyInfo>();
                foreach (var element in body.Elements())
                {
                    // A body child is accepted only if it is a 'property' with exactly one child
                    // element, as PropertyInfoParser.IsSuitable requires.
                    if (!propertyInfoParser.IsSuitable(element))
                        throw new InvalidOperationException(
                            "Внутри 'then' и 'else' ожидаются только элементы 'property', " +
                            $"а был '{element.Name.LocalName}'");
                    if (element.Attribute("accessModifier") != null)
                        throw new InvalidOperationException($"Нельзя использовать 'property' с 'accessModifier' " +
                                                            $"внутри 'choose', который возвращает свойства");
                    var property = propertyInfoParser.Parse(element);
                    // The mode is checked after parsing, and a property whose match ends in '*' is
                    // always parsed as Cooldown, so such properties are rejected here.
                    if (property.Mode != PropertyCollectingMode.Single)
                        throw new InvalidOperationException($"Внутри 'choose' нельзя использовать свойства в режиме: " +
                                                            $"{property.Mode}");
                    properties.Add(property);
                }

                if (condition != null)
                {
                    if (condition.Elements().Count() != 1)
                        throw new InvalidOperationException(
                            "Ожидается ровно один эдемент в условии 'if' или 'elseIf'");
                    var conditionOperation = operationFactory.Create(condition.Elements().Single());
                    scope.AddCase(new ChoosePropertiesCase(conditionOperation, properties));
                }
                else
                {
                    // An 'else' branch becomes a case with a null condition.
                    scope.AddCase(new ChoosePropertiesCase(null, properties));
                }
            }

            return scope;
        }
    }
}
