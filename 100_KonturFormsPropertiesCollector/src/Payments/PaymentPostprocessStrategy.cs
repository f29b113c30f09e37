/*
 * Provides two shared postprocess strategies for the paymentOrderJson property. One drops that
 * property. The other parses its JSON, groups the PaymentInfos entries by KBK into distinct
 * periods, and replaces it with a paymentsGroupedByKBK property that holds the resulting
 * dictionary as JSON. PeriodJson is the value type used for those periods.
 */
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Common;
using Newtonsoft.Json.Linq;

namespace Kontur.Forms.PropertiesCollector.Payments
{
    internal static class PaymentPostprocessStrategy
    {
        private class RemovePaymentsStrategy : IPostprocessStrategy
        {
            public IEnumerable<IProperty> Process(IEnumerable<IProperty> originProperties)
            {
                // A lazy filter that drops every property with this key, not just the first.
                return originProperties.Where(p => p.Key != propertyName);
            }
        }

        private class CollectDictionaryByKBKStrategy : IPostprocessStrategy
        {
            public IEnumerable<IProperty> Process(IEnumerable<IProperty> originProperties)
            {
                // Copied to a list so the found property can be removed and a new one added.
                var properties = originProperties.ToList();
                var paymentOrderProperty = properties.FirstOrDefault(p => p.Key == propertyName);
                properties.Remove(paymentOrderProperty);
                // If the property is missing or its Value is null, the other properties come back
                // without a dictionary entry.
                if (paymentOrderProperty == null || paymentOrderProperty.Value == null)
                {
                    return properties;
                }
                // Invalid JSON makes JObject.Parse throw. A missing PaymentInfos yields null
                // through ?., which leads to the early return below. Entries without a KBK are
                // skipped, and each group's entries become PeriodJson values deduplicated by
                // struct value equality. For example, two entries with KBK X and the same
                // PeriodCode, NumberMonthQuart and Year give X mapped to one period.
                var dictionary = JObject.Parse(paymentOrderProperty.Value)["PaymentInfos"]?.Children()
                    .Where(token => token["KBK"]?.Value<string>() != null)
                    .GroupBy(token => token["KBK"]?.Value<string>())
                    .ToDictionary(pair => pair.Key, pair => pair.Select(PeriodJson.Parse).Distinct());
                if (dictionary == null) 
                {
                    return properties;
                }
                // Serialized as an object keyed by KBK. Each value is an array of period objects
                // with PeriodCode, NumberMonthQuart and Year.
                var dictionaryAsJson = JObject.FromObject(dictionary).ToString();
                var kbkProperty = new Property(dictionaryName, dictionaryAsJson);
                properties.Add(kbkProperty);

                return properties;
            }
        }

        private const string propertyName = "paymentOrderJson";
        private const string dictionaryName = "paymentsGroupedByKBK";
        
        /// <summary>
        /// Stateless instances shared by all callers.
        /// </summary>
        public static readonly IPostprocessStrategy RemovePayments = new RemovePaymentsStrategy();
        public static readonly IPostprocessStrategy CollectDictionaryByKBK = new CollectDictionaryByKBKStrategy();
    }

    public struct PeriodJson
    {
        public PeriodJson(int? periodCode, int? numberMonthQuart, int? year)
        {
            PeriodCode = periodCode;
            NumberMonthQuart = numberMonthQuart;
            Year = year;
        }

        public int? PeriodCode { get; }
        
        public int? NumberMonthQuart { get; }
        
        public int? Year { get;  }

        /// <summary>
        /// Each field is read as a string and parsed to int. A missing field, non-numeric text or
        /// an overflowing number becomes null instead of failing. For example,
        /// {"Year":"21","PeriodCode":"x"} gives Year 21 and PeriodCode null.
        /// </summary>
        public static PeriodJson Parse(JToken info)
        {
            int? periodCode = int.TryParse(info["PeriodCode"]?.Value<string>(), out var code) ? code : null as int?;
            int? numberMonthQuart = int.TryParse(info["NumberMonthQuart"]?.Value<string>(), out var quart) ? quart : null as int?;
            int? year = int.TryParse(info["Year"]?.Value<string>(), out var y) ? y : null as int?;

            return new PeriodJson(periodCode, numberMonthQuart, year);
        }
    }
}
