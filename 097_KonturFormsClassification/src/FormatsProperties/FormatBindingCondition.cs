/*
 * Base for conditions that decide whether a binding applies to given attributes and a gfv string.
 * Create maps element names to the mask or group kind, with two accepted names for each. Every
 * condition carries a Not flag read when it is constructed.
 */
using System;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public abstract class FormatBindingCondition
    {
        protected FormatBindingCondition(XmlElement element)
        {
            Init(element);
        }

        protected FormatBindingCondition(bool not)
        {
            Init(not);
        }

        public bool Not { get; private set; }

        protected virtual void Init(XmlElement element)
        {
            // Only the exact value "true" sets Not. A missing attribute, "True" or "1" all leave
            // it false.
            Init(element.GetAttribute("not") == "true");
        }

        protected virtual void Init(bool not)
        {
            Not = not;
        }

        public static FormatBindingCondition Create(XmlElement element)
        {
            FormatBindingCondition condition;
            switch (element.LocalName)
            {
                case "binding":
                case "mask":
                    condition = new MaskFormatBindingCondition(element);
                    break;
                case "group-binding":
                case "group":
                    condition = new GroupFormatBindingCondition(element);
                    break;
                default:
                    throw new InvalidOperationException("Unknown format binding condition type: '" + element.LocalName + "'");
            }

            return condition;
        }

        public abstract bool Match(Attributes attributes, string gfv);
    }
}
