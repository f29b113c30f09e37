/*
 * Finds forms by the lines of a text file. Each form may carry JSON rules under
 * "resolving:txtContentFormFinderRules", and it matches when every rule's text begins some line.
 * Forms without rules, with an empty rule list, or whose rules fail to parse or apply are left
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Resolver.FileReaders;
using Newtonsoft.Json;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification
{
    internal class TxtContentFormFinder : BaseFormFinder<IList<string>>
    {
        public TxtContentFormFinder(BaseFileReader<IList<string>> fileReader, ILog log)
            : base(fileReader, log)
        {
            PropertiesCount = Properties.Count;
        }

        public override int PropertiesCount { get; }

        public override IList<Form> FindAmongAllowed(Dictionary<int, Form> formsDict)
        {
            var result = new List<Form>();
            foreach (var formPair in formsDict.Values)
            {
                var rules = formPair.Properties["resolving:txtContentFormFinderRules"];
                if (string.IsNullOrEmpty(rules))
                    continue;
                // A null Properties array or a rule with null Text throws inside this block, and
                // the form is skipped.
                try
                {
                    var rulesJson = JsonConvert.DeserializeObject<TxtContentFormFinderRules>(rules) ?? throw new Exception("Invalid rules json: " + rules);
                    var rulesProperties = new List<TxtContentFormFinderRules.TxtFinderRuleProperty>(rulesJson.Properties);
                    if (!rulesProperties.Any())
                        continue;
                    // Rules are removed as lines satisfy them, and one line can satisfy several.
                    // With rules "A" and "B" and lines "Abc" then "Bx", the second line uses up
                    // the last rule and adds the form.
                    foreach (var line in Properties)
                    {
                        var finded = rulesProperties.Where(prop => line.StartsWith(prop.Text))
                                                    .ToList();
                        foreach (var item in finded)
                        {
                            rulesProperties.Remove(item);
                        }

                        if (!rulesProperties.Any())
                        {
                            result.Add(formPair);
                            break;
                        }
                    }
                }
                catch
                {
                    // Проблемы с разбором json -- конфигурации. Не обрабатываем ошибку, но и формы не добавляем в результат, т.к. они настроены заведомо неправильно
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Defines the shape of the rules JSON: an object whose Properties array holds items, each with
    /// a Text prefix.
    /// </summary>
    [Serializable]
    internal class TxtContentFormFinderRules
    {
        [Serializable]
        internal class TxtFinderRuleProperty
        {
            public string Text { get; set; }
        }

        public TxtFinderRuleProperty[] Properties { get; set; }
    }
}
