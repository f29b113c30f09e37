/*
 * Finds forms by matching a file's key-value properties against each form's format properties.
 * Properties read from the file are merged with external ones, with file values winning. The
 * combined count is recorded as PropertiesCount.
 */
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Resolver.FileReaders;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification
{
    internal class FormatPropertiesFormFinder : BaseFormFinder<Dictionary<string, string>>
    {
        public FormatPropertiesFormFinder(BaseFileReader<Dictionary<string, string>> fileReader, ILog log, IDictionary<string, string> externalProperties = null)
            : base(fileReader, log)
        {
            Init(externalProperties);
            PropertiesCount = Properties.Count;
        }

        public override int PropertiesCount { get; }

        private void Init(IDictionary<string, string> externalProperties)
        {
            if (externalProperties == null)
                return;

            // Adds to the reader's dictionary only the keys the file lacks.
            foreach (var propertyPair in externalProperties)
                if (!Properties.ContainsKey(propertyPair.Key))
                    Properties.Add(propertyPair.Key, propertyPair.Value);
        }


        public override IList<Form> FindAmongAllowed(Dictionary<int, Form> formsDict)
        {
            if (Properties.Count == 0)
                return new List<Form>();
            return FindFormsIds(Properties, formsDict)
                .Select(gfv => formsDict[gfv])
                .ToList();
        }

        /// <summary>
        /// Keeps the forms that match all their format properties and, among those, only the ones
        /// with the most matched names. Forms with 2 and 3 fully matched properties leave just the
        /// latter. A form whose count beats the maximum but misses one property is skipped and
        /// leaves the maximum unchanged.
        /// </summary>
        public static IList<int> FindFormsIds(Dictionary<string, string> properties, IReadOnlyDictionary<int, Form> formsDict)
        {
            var candidates = new List<int>();
            var maxCount = 0;
            foreach (var formPair in formsDict.Values)
            {
                var count = formPair.GetMatchedPropertiesKeys(properties).Count();
                if (maxCount > count || !formPair.MatchWithAllFormatProperties(properties))
                    continue;
                if (maxCount < count)
                    candidates.Clear();
                candidates.Add(formPair.Id);
                maxCount = count;
            }
            return candidates;
        }
    }
}
