/*
 * Base for bindings read from XML. Create picks the concrete kind from the element name and
 * rejects any other name. Match tests an optional condition against attributes and a gfv string,
 * and the bound properties come from FormatBindingResult.
 */
using System;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public abstract class FormatBinding : FormatBindingResult
    {
        protected FormatBindingCondition condition;

        protected FormatBinding(XmlElement element)
            : base(element)
        {
        }

        public static FormatBinding Create(XmlElement element)
        {
            FormatBinding binding;
            switch (element.LocalName)
            {
                case "binding":
                    binding = new MaskFormatBinding(element);
                    break;
                case "group-binding":
                    binding = new GroupFormatBinding(element);
                    break;
                default:
                    throw new InvalidOperationException("Unknown format binding type: '" + element.LocalName + "'");
            }

            return binding;
        }

        public virtual bool Match(Attributes attributes, string gfv)
        {
            // With no condition assigned, every input matches.
            return condition == null || condition.Match(attributes, gfv);
        }
    }
}
