/*
 * Lists the variables a property uses directly, drawn from both its name template and its root
 * operation.
 */
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal static class PropertyInfoExtensions
    {
        public static IEnumerable<string> GetDirectlyUsedVariables(this IPropertyInfo propertyInfo, IPropertySet propertySet)
        {
            // The name is parsed as a format template, and only placeholder items count; constant
            // text items are skipped.
            var usedByNameVariables = FormatOperationParser.CreateFromTemplate(propertyInfo.Name)
                .FormatItems
                .OfType<PlaceHolderAndFormat>()
                .Select(x => x.PlaceHolder);
            
            var usedByOperationVariables = propertyInfo.RootOperation.GetDirectlyUsedVariables(propertySet);

            // Name placeholders come before operation variables, and Distinct drops later
            // duplicates, so a variable used in both places appears once.
            return usedByNameVariables.Concat(usedByOperationVariables).Distinct();
        }
    }
}
