/*
 * A classification form holding an id that splits into group, format and variant ids, a general
 * attribute set, format properties, and optional variant and attachment lists. Format properties
 * are parsed once into sets of allowed values. File properties are matched against these sets,
 * either by requiring all of them to match or by listing the ones that do. Forms of group 4 ignore
 * the "version" property in both kinds of matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Tools;

namespace Kontur.FormsClassification
{
    public class Form
    {
        /// <summary>
        /// Maps each format property name to its allowed values; it is built from FormatProperties
        /// unless the private constructor passes it in.
        /// </summary>
        private readonly Dictionary<string, FormatPropertyValue> matchableFormatProperties;

        public Form(int id, Attributes properties, Attributes formatProperties, List<int> variants = null, List<Form> attachments = null)
        {
            Id = id;
            Properties = properties;
            FormatProperties = formatProperties;
            Variants = variants;
            Attachments = attachments;

            matchableFormatProperties = FormatProperties == null ? new Dictionary<string, FormatPropertyValue>() : ConvertToMatchableProperties(FormatProperties);
        }

        public Form(int id, IReadOnlyDictionary<string, string> properties, IReadOnlyDictionary<string, string> formatProperties, List<int> variants = null, List<Form> attachments = null)
            : this(id, DynamicFormsAttributes.FromDictionary(properties), DynamicFormsAttributes.FromDictionary(formatProperties), variants, attachments)
        {
        }

        /// <summary>
        /// Used by WithAttachments; the field ends up holding the dictionary passed in, shared with
        /// the source form.
        /// </summary>
        private Form(int id, Attributes properties, Attributes formatProperties, Dictionary<string, FormatPropertyValue> matchableFormatProperties, List<int> variants = null, List<Form> attachments = null)
            : this(id, properties, formatProperties, variants, attachments)
        {
            this.matchableFormatProperties = matchableFormatProperties;
        }

        public Attributes Properties { get; private set; }
        public Attributes FormatProperties { get; }
        /// <summary>
        /// ReadAllGf fills this for format forms, while variant forms from ReadAll leave it null.
        /// </summary>
        public List<int> Variants { get; }
        public List<Form> Attachments { get; }

        public string Name => Properties["name"];
        /// <summary>
        /// Falls back to the full name when no short name is set.
        /// </summary>
        public string ShortName => Properties["shortName"] ?? Properties["name"];
        public int Id { get; }
        public int GroupId => IdHelperCore.GetGroupId(Id);
        public int FormatId => IdHelperCore.GetFormatId(Id);
        public int VariantId => IdHelperCore.GetVariantId(Id);

        /// <summary>
        /// Returns a new form that shares every other member with this one, leaving the original
        /// unchanged.
        /// </summary>
        public Form WithAttachments(List<Form> attachments)
        {
            return new Form(Id, Properties, FormatProperties, matchableFormatProperties, Variants, attachments);
        }

        public bool MatchWithAllFormatProperties(Dictionary<string, string> p)
        {
            // A form without format properties never matches.
            if (matchableFormatProperties.Count == 0)
                return false;
            foreach (var fpName in matchableFormatProperties.Keys)
            {
                if (GroupId == 4 && fpName == "version")
                {
                    continue; //если форма из транспортного класса, то пропускем проверку по версии
                }
                // Every remaining property must be present in the file and equal one of its
                // allowed values. For allowed values "a;b", a file value "b" matches, while "c" or
                // a missing value fails.
                if (!p.ContainsKey(fpName))
                    return false;
                if (!matchableFormatProperties[fpName].Match(p[fpName]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Lazily yields the names of format properties whose file value is allowed, skipping
        /// absent or unmatched ones; FormatPropertiesFormFinder counts these to rank forms.
        /// </summary>
        public IEnumerable<string> GetMatchedPropertiesKeys(Dictionary<string, string> fileProperties)
        {
            if (matchableFormatProperties.Count == 0)
                yield break;
            foreach (var fpName in matchableFormatProperties.Keys)
            {
                if (GroupId == 4 && fpName == "version")
                {
                    continue; //если форма из транспортного класса, то пропускем проверку по версии
                }
                if (!fileProperties.ContainsKey(fpName))
                    continue;
                if (!matchableFormatProperties[fpName].Match(fileProperties[fpName]))
                    continue;
                yield return fpName;
            }
        }

        private static Dictionary<string, FormatPropertyValue> ConvertToMatchableProperties(Attributes formatProperties)
        {
            var properties = new Dictionary<string, FormatPropertyValue>();
            foreach (var formatNameValue in formatProperties)
                // NOTE: Format.cs читает все свойства, которые есть в классификации.
                // Однако свойствами форм должны быть только те, через которые идет поиск.
                // Остальные свойства формы по факту - свойства формата, через которые искать запрещено.
                properties[formatNameValue.Key] = FormatPropertyValue.Parse(formatNameValue.Value);
            return properties;
        }

        private class FormatPropertyValue
        {
            private static readonly char[] multipleValuesSeparators = {',', ';'};

            private readonly HashSet<string> values;

            private FormatPropertyValue(HashSet<string> values)
            {
                this.values = values;
            }

            public bool Match(string value)
            {
                return values.Contains(value);
            }

            public static FormatPropertyValue Parse(string value)
            {
                // Splits on ',' and ';' without trimming, so "a, b" allows "a" and " b"; matching
                // then uses exact, case-sensitive string comparison.
                return new FormatPropertyValue(new HashSet<string>(value
                                                                   .Split(multipleValuesSeparators)
                                                                   .Select(string.Intern)
                ));
            }
        }
    }
}
