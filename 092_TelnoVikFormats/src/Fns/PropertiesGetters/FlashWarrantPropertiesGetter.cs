/*
 * Extends FlashF5PropertiesGetter for warrant data: three representative keys are excluded from
 * the generic copy and re-added under capitalised names after the base entries.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Kontur.FormsClassification.Tools;

#pragma warning disable 1591
namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class FlashWarrantPropertiesGetter : FlashF5PropertiesGetter
    {
        /// <summary>
        /// The two path-style keys here are dropped from the extras and are not re-added anywhere
        /// in this class.
        /// </summary>
        private readonly string[] specificBlackList = new[]
                                               {
                                                   "additionalPropertiesNames", "upPredFio", "svPredstInn", "svPredstFio",
                                                   "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/@ИННФЛ",
                                                   "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@Индекс"
                                               };
        protected override string[] BlackListSpecific()
        {
            return specificBlackList;
        }

        protected override List<PropEntry> GetAdditionalProperties(int gfv, NameValueCollection properties)
        {
            // Base entries come first in a copied list, and the three representative values follow
            // in this order.
            var entries = base.GetAdditionalProperties(gfv, properties).ToList();
            entries.AddIfNotNull("UpPredFio", properties["upPredFio"]);
            entries.AddIfNotNull("SvPredstInn", properties["svPredstInn"]);
            entries.AddIfNotNull("SvPredstFio", properties["svPredstFio"]);
            return entries;
        }
    }
}
