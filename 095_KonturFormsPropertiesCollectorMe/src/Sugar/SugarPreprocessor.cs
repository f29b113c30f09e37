/*
 * Applies a list of modifiers, one after another in list order, to a copy of a rules document, so
 * each modifier works on what the previous ones produced.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar
{
    internal class SugarPreprocessor : ISugarPreprocessor
    {
        public SugarPreprocessor(IList<IModifier> modifiers) => this.modifiers = modifiers;

        public XDocument Preprocess(XDocument document)
        {
            // Works on a copy, so the caller's document is left unchanged.
            var result = new XDocument(document);
            var root = result.Root;
            foreach (var modifier in modifiers)
            {
                // Taken again for each modifier, so elements added by earlier modifiers are seen.
                // Reverse document order visits descendants and later siblings before their
                // ancestors, so an inner element is modified before its container. IsSuitable is
                // checked lazily, after the earlier Modify calls in the same pass.
                var reversedPreorderedElements = result.Descendants().Reverse().ToList();
                foreach (var element in reversedPreorderedElements.Where(x => modifier.IsSuitable(x)))
                    modifier.Modify(root, element);
            }
            return result;
        }

        private readonly IList<IModifier> modifiers;
    }
}
