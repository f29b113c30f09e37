/*
 * Operation built from a list of format items; its used variables are the placeholder names, in
 * item order.
 */
using System;
using System.Collections.Generic;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class FormatOperation : OperationBase
    {
        public FormatOperation(List<IFormatItem> formatItems, string match = "")
            : base(OperationType.Format)
        {
            FormatItems = formatItems;
            Match = match;
        }

        public List<IFormatItem> FormatItems { get; }
        public string Match { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            // As an iterator, the body runs only when the result is enumerated, so an unsupported
            // item throws then and not at the call. For example, [constant, placeholder "x"]
            // yields just "x".
            foreach(var formatItem in FormatItems)
            {
                switch(formatItem)
                {
                case PlaceHolderAndFormat placeHolderAndFormat:
                    yield return placeHolderAndFormat.PlaceHolder;
                    break;
                case StringConstant _:
                    // ничего не делаем
                    break;
                // Reached by any other IFormatItem type and by a null item, since type patterns do
                // not match null.
                default:
                    throw new ArgumentOutOfRangeException(nameof(formatItem));
                }
            }
        }
    }
}
