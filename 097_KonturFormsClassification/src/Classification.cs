/*
 * Loads a forms classification from XML and serves lookups by id. Variant elements become Forms
 * keyed by full id, and format elements become Formats keyed by format id. GetForm and GetFormat
 * pass the id through IdHelperCore checks first, then log and throw UnknownGFVException when the
 * id is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Kontur.FormsClassification.Core.FormatsProperties;
using Kontur.FormsClassification.Exceptions;
using Kontur.FormsClassification.Tools;
using Vostok.Logging.Abstractions;

// ReSharper disable RedundantToStringCall

namespace Kontur.FormsClassification
{
    public class Classification : IClassification
    {
        private readonly ILog log;

        public Classification(XmlDocument classificationXml, ILog log, IFormatPropertiesInternal formatProperties)
        {
            this.log = log;
            Forms = FormsReader.ReadAll(classificationXml, formatProperties);
            Formats = FormsReader.ReadAllGf(classificationXml);
            // Collects the union of format property names across all forms; the values stay null,
            // so the dictionary works only as a key set.
            var allFormats = new Dictionary<string, object>();
            foreach (var form in Forms.Values)
            foreach (var key in form.FormatProperties.Keys)
                allFormats[key] = null;
            AllClassificationFormatProperties = allFormats;
        }

        public IReadOnlyDictionary<int, Form> Forms { get; }

        public IReadOnlyDictionary<int, Form> Formats { get; }

        public IReadOnlyDictionary<string, object> AllClassificationFormatProperties { get; }

        public Form GetForm(int gfv)
        {
            IdHelperCore.CheckId(gfv);
            if (!Forms.ContainsKey(gfv))
            {
                log.Error("В словаре forms не найден ключ '{0}'", gfv);
                throw new UnknownGFVException(gfv);
            }
            return Forms[gfv];
        }

        public Form GetFormat(int gf)
        {
            IdHelperCore.CheckFormatId(gf);
            if (!Formats.ContainsKey(gf))
            {
                log.Error("В словаре formats не найден ключ '{0}'", gf);
                throw new UnknownGFVException(gf);
            }
            return Formats[gf];
        }

        /// <summary>
        /// Does no id check and no logging, so an unknown or malformed id simply returns false.
        /// </summary>
        public bool TryGetForm(int id, out Form form)
        {
            return Forms.TryGetValue(id, out form);
        }

        public Form GetForm(int groupId, int formatId, int variantId)
        {
            return GetForm(IdHelperCore.GetId(groupId, formatId, variantId));
        }

        /// <summary>
        /// Searches all forms by format properties alone, with no reader filter and no external
        /// properties; every id returned comes from Forms, so the indexer cannot miss.
        /// </summary>
        [Obsolete("Here search only by format-properties")]
        public IList<Form> SafeFindAll(Dictionary<string, string> properties)
        {
            return FormatPropertiesFormFinder.FindFormsIds(properties, Forms)
                                             .Select(gfv => Forms[gfv])
                                             .ToList();
        }
    }
}
