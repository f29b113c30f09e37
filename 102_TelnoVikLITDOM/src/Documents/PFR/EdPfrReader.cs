/*
 * Reads a ЕДПФР XML document. The constructor finds the root ЭДПФР element and the form element
 * inside it, and that element's local name chooses the header reader. ReadEdPfrData parses the
 * service-information GUID and timestamp once and caches the result, so every header reader gets
 * the same object. ReadCommonData builds the reader for the form and lets it assemble the header.
 * A bad GUID or date is raised as an IncorrectNodeException subclass that names the failing path.
 */
using System;
using System.Linq;
using System.Xml;

using TelnoVik.LIT.DOM.Documents.PFR.Tools;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class EdPfrReader : PfrReaderBase, IEdPfrReader
    {
        public EdPfrReader(XmlDocument doc, XPath xpath, XmlNamespaceManager xmlnsManager)
            : base(xpath, xmlnsManager)
        {
            // If no child of ЭДПФР matches either name list, the bunch is null and reading its
            // LocalName throws NullReferenceException.
            elementEdpfr = (XmlElement)doc.SelectSingleNode(xpath.New().AppendLocalName("ЭДПФР").ToString(), xmlnsManager);
            var comparer = new IgnoreCaseComparer();
            // The foreground list is searched across all children first, so a СЗВ-СТАЖ element
            // wins over an earlier РСВ-2 sibling. Names match case-insensitively, and within a
            // list the first matching child in document order is taken.
            elementBunch = FirstOrDefaultChild(elementEdpfr, ForegroundElements, comparer)
                        ?? FirstOrDefaultChild(elementEdpfr, BackgroundElements, comparer);
            formName = elementBunch.LocalName;
        }

        public EdPfrData ReadEdPfrData()
        {
            // Cached after the first call, so the values are parsed once and every header reader
            // shares one EdPfrData instance.
            if(edPfrData != null)
                return edPfrData;
            edPfrData = new EdPfrData
                {
                    DocumentId = ReadDocumentId(),
                    DocumentDateTime = ReadDocumentDateTime().ToLocalTime()
                };
            return edPfrData;
        }

        public override CommonData ReadCommonData()
        {
            var commonDataReader = CreateCommonDataReader();
            return commonDataReader.ReadCommonData();
        }

        private IEdPfrCommonDataReader CreateCommonDataReader()
        {
            // This match is exact and case-sensitive, although the bunch was found
            // case-insensitively, so an element whose name differs only in case reaches the
            // default branch.
            switch(formName)
            {
            case "РСВ-2":
            case "РВ-3":
                return new EdPfrCommonDataReader(formName, elementBunch, ReadEdPfrData(), xpath, xPathValueGetter);
            case "СЗВ-М":
                return new SzvmEdPfrCommonDataReader(formName, elementBunch, ReadEdPfrData(), xpath, xPathValueGetter);
            case "СЗВ-СТАЖ":
                return new SzvStagEdPfrCommonDataReader(formName, elementBunch, ReadEdPfrData(), xpath, xPathValueGetter);
            case "СЗВ-КОРР":
                return new SzvKorrEdPfrCommonDataReader(formName, elementBunch, ReadEdPfrData(), xpath, xPathValueGetter);
            case "СЗВ-ИСХ":
                return new SzvIshEdPfrCommonDataReader(formName, elementBunch, ReadEdPfrData(), xpath, xPathValueGetter);
            case "ОДВ-1":
                return new Odv1EdPfrCommonDataReader(formName, elementBunch, ReadEdPfrData(), xpath, xPathValueGetter);
            case "СЗВ-ТД":
                return new SzvTdEdPfrCommonDataReader(formName, elementBunch, ReadEdPfrData(), xpath, xPathValueGetter);
            default:
                throw new ArgumentException("Неизвестное имя формы ПФР: " + formName, nameof(formName));
            }
        }

        private Guid ReadDocumentId()
        {
            XPath guidPath = xpath.New().AppendLocalName(ServiceInfoXmlElementName).AppendLocalName("GUID");
            try
            {
                // Any exception from reading or parsing the string is wrapped in
                // IncorrectGuidException, which carries the path.
                return new Guid(SafeGetString(elementEdpfr, guidPath));
            }
            catch(Exception e)
            {
                throw new IncorrectGuidException(guidPath.ToString(), e);
            }
        }

        private DateTime ReadDocumentDateTime()
        {
            XPath dateTimePath = xpath.New().AppendLocalName(ServiceInfoXmlElementName).AppendLocalName("ДатаВремя");
            try
            {
                // Any exception here is wrapped in IncorrectDateTimeException with the path, in
                // the same way as the GUID read.
                return GetXmlDateTime(elementEdpfr, dateTimePath);
            }
            catch(Exception e)
            {
                throw new IncorrectDateTimeException(dateTimePath.ToString(), e);
            }
        }

        /// <summary>
        /// Returns the first element child, in document order, whose local name is in childNames;
        /// text and comment nodes are dropped by OfType&lt;XmlElement&gt;.
        /// </summary>
        private XmlElement FirstOrDefaultChild(XmlElement element, string[] childNames, IgnoreCaseComparer comparer)
            => element.Return(e => e.ChildNodes.OfType<XmlElement>().FirstOrDefault(node => childNames.Contains(node.LocalName, comparer)));

        private const string ServiceInfoXmlElementName = "СлужебнаяИнформация";

        private readonly XmlElement elementBunch;

        private readonly XmlElement elementEdpfr;
        private readonly string formName;
        private EdPfrData edPfrData;

        /// <summary>
        /// Searched before BackgroundElements; see the constructor.
        /// </summary>
        public static readonly string[] ForegroundElements = { "СЗВ-СТАЖ", "СЗВ-КОРР", "СЗВ-ИСХ" };
        public static readonly string[] BackgroundElements = { "РСВ-2", "РВ-3", "СЗВ-М", "ОДВ-1", "СЗВ-ТД" };

        #region Nested type: IncorrectDateTimeException

        internal class IncorrectDateTimeException : IncorrectNodeException
        {
            public IncorrectDateTimeException(string xpath, Exception ex)
                : base(xpath, ex)
            {
            }
        }

        #endregion

        #region Nested type: IncorrectGuidException

        internal class IncorrectGuidException : IncorrectNodeException
        {
            public IncorrectGuidException(string xpath, Exception ex)
                : base(xpath, ex)
            {
            }
        }

        #endregion

        #region Nested type: IncorrectNodeException

        /// <summary>
        /// Base for the two node exceptions; the message names the path and the inner exception
        /// keeps the cause.
        /// </summary>
        internal class IncorrectNodeException : Exception
        {
            public IncorrectNodeException(string xpath, Exception innerException)
                : base("Узел " + xpath + " отсутствует или содержит некорректное значение", innerException)
            {
            }
        }

        #endregion
    }
}
