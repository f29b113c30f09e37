/*
 * Base for the RSV getters: it rewinds the stream, wraps it in an XmlRequisiteReader with the
 * subclass's tag depth, and provides helpers that parse and sum amounts.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    internal abstract class PfrRsvAdditionalPropertiesGetterBase : IAdditionalPropertiesGetter
    {
        public const string PropertyName_IsZeroBalance = "IsZeroBalance";
        
        protected readonly XmlRequisiteReader requisiteReader;

        protected PfrRsvAdditionalPropertiesGetterBase(Stream content, int parentTagsDepth)
        {
            content.Seek(0, SeekOrigin.Begin);
            requisiteReader = new XmlRequisiteReader(new XmlTextReader(content) {XmlResolver = null}, parentTagsDepth);
        }

        public abstract HashSet<PropEntry> GetAdditionalProperties();

        /// <summary>
        /// Sums the first value found at each baseTagName/inner path. A missing value adds 0, while
        /// any unparsable value makes the whole result null. Example: inner tags A and B holding
        /// "10.5" and nothing give 10.5.
        /// </summary>
        protected decimal? GetTagTotalValue(string baseTagName, IEnumerable<string> innerTagNames)
        {
            var result = (decimal) 0;
            foreach(var tag in innerTagNames.Select(bt => string.Format("{0}/{1}", baseTagName, bt)).ToList()) {
                var tagValue = requisiteReader.ReadAll(tag).FirstOrDefault();
                var decimalValue = GetParsedDecimalTagValue(tagValue);

                if(decimalValue == null)
                    return null;

                result += decimalValue.Value;
            }

            return result;
        }

        protected decimal? GetParsedDecimalTagValue(string tagValue)
        {
            // A missing value counts as zero. Parsing is culture-invariant with NumberStyles.Any,
            // so "1,234.50" gives 1234.50.
            if (tagValue == null)
                return 0;
            decimal result;
            if (!decimal.TryParse(tagValue, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                return null;
            return result;
        }
    }
}
