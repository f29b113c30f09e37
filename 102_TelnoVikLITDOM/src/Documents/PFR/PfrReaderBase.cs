/*
 * Declares the reader contracts for PFR documents and a base class whose helpers all go through
 * one XPathValueGetter built from the namespace manager, so subclasses read elements, strings,
 * numbers and dates below an element by an XPath. It also holds the exception raised when a PFR
 * file has no file name.
 */
using System;
using System.Xml;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal interface IEdPfrCommonDataReader
    {
        CommonData ReadCommonData();
    }

    internal interface IPfr7Reader
    {
        CommonData ReadCommonData();

        Szv4Data ReadSzv4Data();

        Adv11Data ReadAdv11Data();
    }

    internal class Szv4Data
    {
        public decimal AccumulativePart;
        public decimal AdditionalPart;
        public decimal InsurancePart;
    }

    /// <summary>
    /// What the PFR readers share: the path builder and null-safe reads below an element.
    /// </summary>
    internal abstract class PfrReaderBase
    {
        protected PfrReaderBase(XPath xpath, XmlNamespaceManager xmlnsManager)
        {
            this.xpath = xpath;
            // The getter is created once per reader from the namespace manager passed in, and
            // every Safe* helper and GetXmlDateTime below delegates to it.
            xPathValueGetter = new XPathValueGetter(xmlnsManager);
        }

        public abstract CommonData ReadCommonData();

        /// <summary>
        /// The 'as' cast turns any selected node that is not an XmlElement, such as an attribute or
        /// a text node, into null.
        /// </summary>
        protected XmlElement SafeSelect(XmlElement parent, XPath path) => xPathValueGetter.SafeSelect(parent, path) as XmlElement;

        protected string SafeGetString(XmlElement parent, XPath path) => xPathValueGetter.SafeGetString(parent, path);

        protected int SafeGetInt(XmlElement parent, XPath path) => xPathValueGetter.SafeGetInt(parent, path);

        protected decimal SafeGetDecimal(XmlElement parent, XPath path) => xPathValueGetter.SafeGetDecimal(parent, path);

        protected DateTime GetXmlDateTime(XmlElement parent, XPath path) => xPathValueGetter.GetXmlDateTime(parent, path);

        /// <summary>
        /// Path builder shared with subclasses; each XPath method returns a new path, so building
        /// paths from it never changes this field.
        /// </summary>
        protected readonly XPath xpath;
        protected readonly XPathValueGetter xPathValueGetter;
    }

    /// <summary>
    /// Thrown when a PFR file holds no file name (ИмяФайла).
    /// </summary>
    public class PFRFileNameNotFoundException : ApplicationException
    {
        public PFRFileNameNotFoundException()
            : base("Не найдено имя файла ПФР")
        {
        }
    }
}
