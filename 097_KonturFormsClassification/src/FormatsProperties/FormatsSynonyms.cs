/*
 * Builds synonym records for forms and formats once, in the constructor, keyed by id. Forms are
 * read first because each format's record is derived from the records of its variant forms. A
 * missing name, short name or code is taken from the variants when they all agree. Each variant's
 * synonyms are merged in, plus its name, short name and code where they differ from the format's.
 * If either the forms or the formats collection is null, both dictionaries stay empty.
 */
using System;
using System.Collections.Generic;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatsSynonyms : IFormatsSynonyms
    {
        private readonly IFormatProperties formatProperties;
        private readonly Dictionary<int, FormatSynonyms> formatsSynonyms;
        private readonly Dictionary<int, FormatSynonyms> formsSynonyms;

        public FormatsSynonyms(IClassification classification, IFormatProperties formatProperties)
        {
            this.formatProperties = formatProperties;
            formsSynonyms = new Dictionary<int, FormatSynonyms>();
            formatsSynonyms = new Dictionary<int, FormatSynonyms>();
            var forms = classification.Forms;
            var formats = classification.Formats;
            if (forms != null && formats != null)
            {
                ReadFormsSynonyms(forms);
                ReadFormatsSynonyms(formats);
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so a caller's changes are seen by later
        /// lookups.
        /// </summary>
        public Dictionary<int, FormatSynonyms> GetAllFormatsSynonyms()
        {
            return formatsSynonyms;
        }

        public Dictionary<int, FormatSynonyms> GetAllFormsSynonyms()
        {
            return formsSynonyms;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public FormatSynonyms GetFormatSynonyms(int formatId)
        {
            var formats = GetAllFormatsSynonyms();
            if (!formats.TryGetValue(formatId, out var synonyms))
                return null;
            return synonyms;
        }

        public FormatSynonyms GetFormSynonyms(int formId)
        {
            var forms = GetAllFormsSynonyms();
            if (!forms.TryGetValue(formId, out var synonyms))
                return null;
            return synonyms;
        }

        private void ReadFormsSynonyms(IReadOnlyDictionary<int, Form> forms)
        {
            foreach (var form in forms.Values)
            {
                ReadSynonyms(form, out var name, out var shortName, out var code, out var synonyms);
                formsSynonyms.Add(form.Id, new FormatSynonyms(name, shortName, code, synonyms));
            }
        }

        /// <summary>
        /// A null Variants list throws ArgumentException. A variant id with no form record makes
        /// the formsSynonyms indexer throw KeyNotFoundException.
        /// </summary>
        private void ReadFormatsSynonyms(IReadOnlyDictionary<int, Form> formats)
        {
            foreach (var format in formats.Values)
            {
                ReadSynonyms(format, out var name, out var shortName, out var code, out var synonyms);
                if (format.Variants == null)
                    throw new ArgumentException("Variants must be not null", nameof(formats));
                if (format.Variants.Count > 0)
                {
                    var firstSynonyms = formsSynonyms[format.Variants[0]];
                    // A value is borrowed only if every variant agrees. With two variants both
                    // named "X", an unnamed format gets "X"; if the variants differ, the name
                    // stays empty.
                    if (string.IsNullOrEmpty(name) && format.Variants.TrueForAll(gfv => formsSynonyms[gfv].Name == firstSynonyms.Name))
                        name = firstSynonyms.Name;
                    if (string.IsNullOrEmpty(shortName) && format.Variants.TrueForAll(gfv => formsSynonyms[gfv].ShortName == firstSynonyms.ShortName))
                        shortName = firstSynonyms.ShortName;
                    if (string.IsNullOrEmpty(code) && format.Variants.TrueForAll(gfv => formsSynonyms[gfv].Code == firstSynonyms.Code))
                        code = firstSynonyms.Code;
                }

                var newFormat = new FormatSynonyms(name, shortName, code, synonyms);
                // Adds each variant's synonyms, then its name, short name and code when they
                // differ from the format's own and are not yet listed, so a variant's identity
                // stays searchable under the format.
                foreach (var variant in format.Variants)
                {
                    newFormat.ExtendSynonyms(formsSynonyms[variant].Synonyms);
                    if (newFormat.Name != formsSynonyms[variant].Name &&
                        !newFormat.Synonyms.Contains(formsSynonyms[variant].Name))
                        newFormat.Synonyms.Add(formsSynonyms[variant].Name);
                    if (newFormat.ShortName != formsSynonyms[variant].ShortName &&
                        !newFormat.Synonyms.Contains(formsSynonyms[variant].ShortName))
                        newFormat.Synonyms.Add(formsSynonyms[variant].ShortName);
                    if (newFormat.Code != formsSynonyms[variant].Code &&
                        !newFormat.Synonyms.Contains(formsSynonyms[variant].Code))
                        newFormat.Synonyms.Add(formsSynonyms[variant].Code);
                }

                formatsSynonyms.Add(format.Id, newFormat);
            }
        }

        /// <summary>
        /// The code is the first non-null value among the property named by the binding's format
        /// name for Code, then the literal fallback names in order.
        /// </summary>
        private void ReadSynonyms(Form form, out string name, out string shortName, out string code, out string synonyms)
        {
            name = form.Name;
            shortName = form.ShortName;
            synonyms = form.Properties["synonyms"];
            string codePropertyName = null;
            // Any exception from the binding lookup is swallowed, so a form without a resolvable
            // binding falls back to the default code property name.
            try
            {
                codePropertyName = formatProperties.TryGetFormatNameForProperty(form.Id, PropertyEnum.Code);
            }
            catch
            {
            }

            if (codePropertyName == null)
                codePropertyName = "КНД";
            code = form.Properties[codePropertyName] ?? form.Properties["КНД"] ?? form.Properties["ОКУД"];
        }
    }
}
