using System;
using System.Collections.Generic;
using System.Linq;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs
{
    /// <summary>The variables a metric tells of a docflow: the docflow itself, and its organization when it has one.</summary>
    public interface IDCMetricsVariablesCollector
    {
        [NotNull]
        IDictionary<string, VariableValue>[] Collect([NotNull] IDC dc);
    }

    public class DCMetricsVariablesCollector : IDCMetricsVariablesCollector
    {
        public IDictionary<string, VariableValue>[] Collect(IDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            var variables = new List<IDictionary<string, VariableValue>>
                {
                    new Dictionary<string, VariableValue>
                        {
                            {"DCId", dc.Id},
                            {"DCStatus", dc.UIStatus.Code},
                            {"DocumentsCount", dc.GetDocuments().Length}
                        }
                };
            var organization = dc.Organization;
            if (organization != null)
                variables.Add(new Dictionary<string, VariableValue> {{"OrganizationId", organization.OrganizationId}, {"Inn", organization.Inn}, {"Kpp", organization.Kpp}});
            return variables.ToArray();
        }
    }

    /// <summary>Dictionaries of variables joined into one.</summary>
    public interface IDictionaryTools
    {
        /// <summary>The variables of all the dictionaries; of those with the same name, the one of the later dictionary.</summary>
        [NotNull]
        IDictionary<string, VariableValue> Merge([NotNull] IEnumerable<IDictionary<string, VariableValue>> dictionaries);
    }

    public class DictionaryTools : IDictionaryTools
    {
        public IDictionary<string, VariableValue> Merge(IEnumerable<IDictionary<string, VariableValue>> dictionaries)
        {
            var merged = new Dictionary<string, VariableValue>();
            foreach (var pair in dictionaries.SelectMany(dictionary => dictionary))
                merged[pair.Key] = pair.Value;
            return merged;
        }
    }
}
