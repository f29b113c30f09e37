/*
 * Answers per-form questions about properties for a given gfv. Each lookup first resolves a
 * binding through the resolver, passing the form's properties when the classification has that
 * form. The binding's PropertiesSetName is used to read or write XML values, and its
 * ConversionsSetName is used to translate between values and codes. Each access to the container's
 * shared Properties or Conversions object happens inside a lock on that object. Code-level reads
 * read the value and then convert it; code-level writes convert first and then write. Public
 * overloads delegate to private ones that take the container explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Kontur.FormsClassification.Core.FormatsProperties;
using Kontur.FormsClassification.Core.Periods;
using Kontur.FormsClassification.Tools;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatProperties : IFormatProperties
    {
        private readonly IBindingResolver bindingResolver;
        private readonly Classification classification;
        private readonly IFormatPropertiesInternal formatPropertiesInternal;
        private readonly ITitleDescriptionContainer titleDescriptionContainer;

        public FormatProperties(Classification classification, IFormatPropertiesInternal formatPropertiesInternal,
            ITitleDescriptionContainer titleDescriptionContainer, IBindingResolver bindingResolver)
        {
            this.classification = classification;
            this.formatPropertiesInternal = formatPropertiesInternal;
            this.titleDescriptionContainer = titleDescriptionContainer;
            this.bindingResolver = bindingResolver;
        }

        /// <summary>
        /// Not cached: every use goes back to formatPropertiesInternal, so methods that read it
        /// several times may each get it afresh.
        /// </summary>
        public FormatPropertiesContainer FormatPropertiesContainer
        {
            get { return formatPropertiesInternal.FormatPropertiesContainer; }
        }

        /// <summary>
        /// Resolves the binding (ResolveBinding throws InvalidOperationException when there is
        /// none), then looks the property up in the binding's properties set. Returns null when the
        /// set yields no items or has no property of that name, through the ?. on the lookup.
        /// </summary>
        public string GetPropertyPath(int gfv, PropertyEnum property)
        {
            var binding = ResolveBinding(gfv, FormatPropertiesContainer);
            var propertiesSet = FormatPropertiesContainer.Properties;
            lock (propertiesSet)
            {
                var path = propertiesSet.GetProperty(binding.PropertiesSetName, property)?.Path;
                return path;
            }
        }

        /// <summary>
        /// Same as the overload above, but matches the raw name string exactly, with no lowercasing
        /// of an enum name.
        /// </summary>
        public string GetPropertyPath(int gfv, string propertyName)
        {
            var binding = ResolveBinding(gfv, FormatPropertiesContainer);
            var propertiesSet = FormatPropertiesContainer.Properties;
            lock (propertiesSet)
            {
                var path = propertiesSet.GetProperty(binding.PropertiesSetName, propertyName)?.Path;
                return path;
            }
        }

        /// <summary>
        /// InnerPath equals Path unless the property declared its own inner-path, because
        /// FormatProperty.Init falls back to Path.
        /// </summary>
        public string GetPropertyInnerPath(int gfv, PropertyEnum property)
        {
            var binding = ResolveBinding(gfv, FormatPropertiesContainer);
            var propertiesSet = FormatPropertiesContainer.Properties;
            lock (propertiesSet)
            {
                var path = propertiesSet.GetProperty(binding.PropertiesSetName, property)?.InnerPath;
                return path;
            }
        }

        /// <summary>
        /// Two steps: the gfv picks the conversions set, then the set-name overload does the locked
        /// lookup.
        /// </summary>
        public string GetValueForPropertyCode(int gfv, PropertyEnum property, string propertyCode)
        {
            var binding = ResolveBinding(gfv, FormatPropertiesContainer);
            return GetValueForPropertyCode(binding.ConversionsSetName, property, propertyCode);
        }

        public string GetValueForPropertyCode(string setName, PropertyEnum property, string propertyCode)
        {
            var conversions = FormatPropertiesContainer.Conversions;
            lock (conversions)
            {
                return conversions.GetValueForCode(setName, property, propertyCode);
            }
        }

        /// <summary>
        /// Plural variant of the lookup above; the whole call runs under the conversions lock.
        /// </summary>
        public List<string> GetValuesForPropertyCode(int gfv, PropertyEnum property, string propertyCode)
        {
            var binding = ResolveBinding(gfv, FormatPropertiesContainer);
            var conversions = FormatPropertiesContainer.Conversions;
            lock (conversions)
            {
                return conversions.GetValuesForCode(binding.ConversionsSetName, property, propertyCode);
            }
        }

        public string GetCodeForPropertyValue(int gfv, PropertyEnum property, string propertyValue)
        {
            return GetCodeForPropertyValue(gfv, property, propertyValue, FormatPropertiesContainer);
        }

        /// <summary>
        /// The container is read once into a local, so the binding and the conversions come from
        /// the same instance.
        /// </summary>
        public List<string> GetCodesForPropertyValue(int gfv, PropertyEnum property, string propertyValue)
        {
            var formatPropertiesContainer = FormatPropertiesContainer;
            var formatBindingResult = ResolveBinding(gfv, formatPropertiesContainer);
            var conversions = formatPropertiesContainer.Conversions;
            var setName = formatBindingResult.ConversionsSetName;
            lock (conversions)
            {
                return conversions.GetCodesForValue(setName, property, propertyValue);
            }
        }

        public string GetCodeForPropertyValue(string setName, PropertyEnum property, string propertyValue)
        {
            return GetCodeForPropertyValue(setName, property, propertyValue, FormatPropertiesContainer);
        }

        public TitleDescription GetTitleDescription(int gfv)
        {
            return titleDescriptionContainer.GetFormTitleDescription(gfv);
        }

        /// <summary>
        /// The caller always gets a list: it is empty when no custom set has this data binding
        /// name, or when the set returns null for setName.
        /// </summary>
        public List<SetItem> GetCustomSetItems(string dataBindingName, string setName)
        {
            var set = FormatPropertiesContainer.GetCustomSet(dataBindingName);
            return set?.GetSetItems(setName) ?? new List<SetItem>();
        }

        /// <summary>
        /// An empty list returns null without calling the matcher, so matchSetItem is only invoked
        /// with at least one item.
        /// </summary>
        public SetItem GetCustomSetItem(string dataBindingName, string setName, string itemIdentificator,
            Func<List<SetItem>, string, SetItem> matchSetItem)
        {
            var itemsList = GetCustomSetItems(dataBindingName, setName);
            if (!itemsList.Any())
                return null;

            return matchSetItem(itemsList, itemIdentificator);
        }

        /// <summary>
        /// The result of TryGetForm is ignored; for an unknown gfv the form stays null and null
        /// properties are handed to the internal implementation.
        /// </summary>
        public Dictionary<string, string> GetBindedProperties(int gfv)
        {
            classification.TryGetForm(gfv, out var form);
            var properties = formatPropertiesInternal.GetBindedProperties(gfv, form?.Properties);
            return properties;
        }

        public bool TryGetUserFriendlyDescriptionForPropertyValue(int gfv, PropertyEnum property, string propertyValue,
            out string userFriendlyDescription)
        {
            return TryGetUserFriendlyDescriptionForPropertyValue(gfv, property, propertyValue, out userFriendlyDescription,
                FormatPropertiesContainer);
        }

        /// <summary>
        /// Uses TryResolveBinding, so an unresolvable gfv yields null instead of throwing.
        /// GetFormatNameForProperty below differs only in using ResolveBinding, which throws.
        /// </summary>
        public string TryGetFormatNameForProperty(int gfv, PropertyEnum property)
        {
            return ReadFormatNameForProperty(property, container => TryResolveBinding(gfv, container));
        }

        public string GetFormatNameForProperty(int gfv, PropertyEnum property)
        {
            return ReadFormatNameForProperty(property, container => ResolveBinding(gfv, container));
        }

        public string ReadProperty(int gfv, XmlDocument document, PropertyEnum property)
        {
            return ReadProperty(gfv, document, property, FormatPropertiesContainer);
        }

        public Dictionary<string, string> ReadAllProperties(int gfv, XmlDocument document)
        {
            return ReadAllProperties(gfv, document, FormatPropertiesContainer);
        }

        /// <summary>
        /// Reads the raw value first, then maps it to a code in the binding's conversions set. The
        /// binding is resolved twice: once inside ReadProperty and once here.
        /// </summary>
        public string ReadCode(int gfv, XmlDocument document, PropertyEnum property)
        {
            var value = ReadProperty(gfv, document, property, FormatPropertiesContainer);
            var conversions = FormatPropertiesContainer.Conversions;
            var formatBindingResult = ResolveBinding(gfv, FormatPropertiesContainer);
            lock (conversions)
            {
                return conversions.GetCodeForValue(formatBindingResult.ConversionsSetName, property, value);
            }
        }

        /// <summary>
        /// Copies the dictionary into a list so that values and returned codes can be paired by
        /// index: codes[i] belongs to keyValues[i].Key. Each value in the returned dictionary is
        /// then overwritten with its code, keeping the same keys.
        /// </summary>
        public Dictionary<string, string> ReadAllCodes(int gfv, XmlDocument document)
        {
            var propertiesValues = ReadAllProperties(gfv, document, FormatPropertiesContainer);

            var keyValues = new List<KeyValuePair<string, string>>();
            foreach (var keyValuePair in propertiesValues)
                keyValues.Add(keyValuePair);
            var conversions = FormatPropertiesContainer.Conversions;
            var formatBindingResult = ResolveBinding(gfv, FormatPropertiesContainer);
            List<string> propertiesCodes;
            lock (conversions)
            {
                propertiesCodes = conversions.GetCodesForAllValues(formatBindingResult.ConversionsSetName, keyValues);
            }

            // Relies on GetCodesForAllValues returning one code per input pair, in the same order.
            // A shorter list makes the indexer throw ArgumentOutOfRangeException here.
            for (var i = 0; i < keyValues.Count; i++)
                propertiesValues[keyValues[i].Key] = propertiesCodes[i];
            return propertiesValues;
        }

        public void WriteProperty(int gfv, XmlDocument document, PropertyEnum property, string propertyValue)
        {
            WriteProperty(gfv, document, property, propertyValue, FormatPropertiesContainer);
        }

        public void WriteAllProperties(int gfv, XmlDocument document, Dictionary<string, string> propertiesValues)
        {
            WriteAllProperties(gfv, document, propertiesValues, FormatPropertiesContainer);
        }

        /// <summary>
        /// Inverse of ReadCode. The code becomes a value under the conversions lock, and the write
        /// happens after that lock is released, under the properties lock instead.
        /// </summary>
        public void WriteCode(int gfv, XmlDocument document, PropertyEnum property, string propertyCode)
        {
            var binding = ResolveBinding(gfv, FormatPropertiesContainer);
            string propertyValue;
            var conversions = FormatPropertiesContainer.Conversions;
            lock (conversions)
            {
                propertyValue = conversions.GetValueForCode(binding.ConversionsSetName, property, propertyCode);
            }

            WriteProperty(gfv, document, property, propertyValue, FormatPropertiesContainer);
        }

        /// <summary>
        /// Uses the same index pairing as ReadAllCodes. The values go into a new dictionary, so the
        /// caller's propertiesCodes is not modified, and keys the properties set does not define
        /// are skipped by WriteAllProperties.
        /// </summary>
        public void WriteAllCodes(int gfv, XmlDocument document, Dictionary<string, string> propertiesCodes)
        {
            var binding = ResolveBinding(gfv, FormatPropertiesContainer);
            var keyValues = new List<KeyValuePair<string, string>>();
            foreach (var keyValuePair in propertiesCodes)
                keyValues.Add(keyValuePair);
            List<string> propertiesValues;
            var conversions = FormatPropertiesContainer.Conversions;
            lock (conversions)
            {
                propertiesValues = conversions.GetValuesForAllCodes(binding.ConversionsSetName, keyValues);
            }

            var propertiesValuesDict = new Dictionary<string, string>();
            for (var i = 0; i < keyValues.Count; i++)
                propertiesValuesDict[keyValues[i].Key] = propertiesValues[i];

            WriteAllProperties(gfv, document, propertiesValuesDict, FormatPropertiesContainer);
        }

        /// <summary>
        /// Collects the items of the binding's conversions set whose name matches "period" and
        /// parses each Code as a PeriodDescriptor, dropping those that fail to parse. It keeps
        /// those suitable for the form's periods and period modifiers. Each result carries the
        /// descriptor, the item's Value and the gfv.
        /// </summary>
        internal List<CodeWithDescriptor> GetAllCodesWithDescriptorSuitableFor(int gfv)
        {
            var formatPropertiesContainer = FormatPropertiesContainer;
            var formatBindingResult = ResolveBinding(gfv, formatPropertiesContainer);
            var conversions = formatPropertiesContainer.Conversions;
            var setName = formatBindingResult.ConversionsSetName;
            // PropertyEnum.Period becomes "period", the same lowercasing
            // FormatPropertiesSet.GetProperty applies to enum lookups.
            var periodPropertyName = PropertyEnum.Period.ToString().ToLower();
            var form = classification.GetForm(gfv);
            var rules = form.GetPeriodModifiers();
            var period = form.GetPeriods();
            lock (conversions)
            {
                var found = new List<CodeWithDescriptor>();
                var periodConversions = conversions.GetSetItems(setName)
                    .Where(item => item.MatchName(periodPropertyName));
                foreach (var periodConversion in periodConversions)
                    if (PeriodDescriptor.TryParse(periodConversion.Code, out var periodDescriptor))
                        if (periodDescriptor.IsSuitableFor(period, rules))
                            found.Add(new CodeWithDescriptor(periodDescriptor, periodConversion.Value, gfv));

                return found;
            }
        }

        private string GetCodeForPropertyValue(int gfv, PropertyEnum property, string propertyValue,
            FormatPropertiesContainer container)
        {
            var binding = ResolveBinding(gfv, container);
            return GetCodeForPropertyValue(binding.ConversionsSetName, property, propertyValue, container);
        }

        private string GetCodeForPropertyValue(string setName, PropertyEnum property, string propertyValue,
            FormatPropertiesContainer container)
        {
            var conversions = container.Conversions;
            lock (conversions)
            {
                return conversions.GetCodeForValue(setName, property, propertyValue);
            }
        }

        /// <summary>
        /// Only PropertyEnum.Period gets a names dictionary. The flags are checked in a fixed
        /// order, so the first match wins: a description that is both IsMonthly and IsQuarterly
        /// gets the months names. Yearly forms get YearNames whether cumulative or not. Any other
        /// property, or a period form with none of the flags set, gets a new empty dictionary.
        /// </summary>
        internal Dictionary<int, string> GetDictionaryForProperty(TitleDescription formTitleDesc, PropertyEnum property)
        {
            if (property == PropertyEnum.Period)
            {
                if (formTitleDesc.IsCumulative)
                {
                    if (formTitleDesc.IsMonthly)
                        return Dictionaries.CumulativeMonthsNames;
                    if (formTitleDesc.IsQuarterly)
                        return Dictionaries.CumulativeQuartersNames;
                    if (formTitleDesc.IsYearly)
                        return Dictionaries.YearNames;
                    if (formTitleDesc.IsHalfyear)
                        return Dictionaries.CumulativeHalfyearNames;
                    if (formTitleDesc.IsDecadly)
                        return Dictionaries.CumulativeDecadeNames;
                    if (formTitleDesc.IsWeekly)
                        return Dictionaries.CumulativeWeekNames;
                }
                else
                {
                    if (formTitleDesc.IsMonthly)
                        return Dictionaries.MonthsNames;
                    if (formTitleDesc.IsQuarterly)
                        return Dictionaries.QuartersNames;
                    if (formTitleDesc.IsYearly)
                        return Dictionaries.YearNames;
                    if (formTitleDesc.IsHalfyear)
                        return Dictionaries.HalfyearNames;
                    if (formTitleDesc.IsDecadly)
                        return Dictionaries.DecadeNames;
                    if (formTitleDesc.IsWeekly)
                        return Dictionaries.WeekNames;
                }
            }

            return new Dictionary<int, string>();
        }

        private bool TryGetUserFriendlyDescriptionForPropertyValue(int gfv, PropertyEnum property, string propertyValue,
            out string userFriendlyDescription, FormatPropertiesContainer container)
        {
            var binding = ResolveBinding(gfv, container);
            // Like the other conversion lookups, this call locks the conversions set.
            var conversions = container.Conversions;
            lock (conversions)
            {
                return conversions.TryGetUserFriendlyDescriptionForPropertyValue(binding.ConversionsSetName, property, propertyValue,
                    out userFriendlyDescription);
            }
        }

        /// <summary>
        /// Takes the binding function so that the Try and throwing variants share one body. A null
        /// binding returns null before the properties lock is taken.
        /// </summary>
        private string ReadFormatNameForProperty(PropertyEnum property,
            Func<FormatPropertiesContainer, FormatBindingResult> bindingFunc)
        {
            var binding = bindingFunc(FormatPropertiesContainer);
            if (binding == null)
                return null;
            var propertiesSet = FormatPropertiesContainer.Properties;
            lock (propertiesSet)
            {
                var formatName = propertiesSet.GetProperty(binding.PropertiesSetName, property)?.FormatName;
                return formatName;
            }
        }

        /// <summary>
        /// Returns null when the set has no such property, when its Path selects no node, or when
        /// that node has no text child (see FormatProperty.Read).
        /// </summary>
        private string ReadProperty(int gfv, XmlDocument document, PropertyEnum property,
            FormatPropertiesContainer container)
        {
            var binding = ResolveBinding(gfv, container);
            var propertiesSet = container.Properties;
            lock (propertiesSet)
            {
                var value =  propertiesSet.ReadProperty(document, binding.PropertiesSetName, property);
                return value;
            }
        }

        /// <summary>
        /// Two items with the same name in one set make the dictionary Add inside
        /// FormatPropertiesSet.ReadAllProperties throw ArgumentException.
        /// </summary>
        private Dictionary<string, string> ReadAllProperties(int gfv, XmlDocument document,
            FormatPropertiesContainer container)
        {
            var binding = ResolveBinding(gfv, container);
            var propertiesSet = container.Properties;
            lock (propertiesSet)
            {
                var propertiesDict = propertiesSet.ReadAllProperties(document, binding.PropertiesSetName);
                return propertiesDict;
            }
        }

        /// <summary>
        /// If the property is missing from the set, nothing is written and no error is raised.
        /// </summary>
        private void WriteProperty(int gfv, XmlDocument document, PropertyEnum property, string propertyValue,
            FormatPropertiesContainer container)
        {
            var binding = ResolveBinding(gfv, container);
            var propertiesSet = container.Properties;
            lock (propertiesSet)
            {
                propertiesSet.WriteProperty(document, binding.PropertiesSetName, property, propertyValue);
            }
        }

        private void WriteAllProperties(int gfv, XmlDocument document, Dictionary<string, string> propertiesValues,
            FormatPropertiesContainer container)
        {
            var binding = ResolveBinding(gfv, container);
            var propertiesSet = container.Properties;
            lock (propertiesSet)
            {
                propertiesSet.WriteAllProperties(document, binding.PropertiesSetName, propertiesValues);
            }
        }

        /// <summary>
        /// Throwing counterpart of TryResolveBinding, used by the lookups that cannot proceed
        /// without a binding. The exception message includes the gfv.
        /// </summary>
        internal FormatBindingResult ResolveBinding(int gfv, FormatPropertiesContainer container)
        {
            var binding = TryResolveBinding(gfv, container);
            if (binding == null)
                throw new InvalidOperationException($"Not able to resolve properties binding for gfv = '{gfv}'");

            return binding;
        }

        /// <summary>
        /// An unknown gfv still reaches the resolver, with null form properties.
        /// </summary>
        internal FormatBindingResult TryResolveBinding(int gfv, FormatPropertiesContainer container)
        {
            classification.TryGetForm(gfv, out var form);
            return bindingResolver.TryResolveBinding(gfv, form?.Properties, container);
        }
    }
}
