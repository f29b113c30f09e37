/*
 * Resolves a format binding for a gfv and its attributes from the bindings held in a properties
 * container.
 */
using Kontur.FormsClassification.FormatsProperties;

namespace Kontur.FormsClassification.Core.FormatsProperties
{
    internal class BindingResolver : IBindingResolver
    {
        public FormatBindingResult TryResolveBinding(int gfv, Attributes attributes,
            FormatPropertiesContainer container)
        {
            var bindings = container.Bindings;
            // Locks the shared bindings object itself, so concurrent callers on one container
            // resolve one at a time.
            lock (bindings)
            {
                return bindings.ResolveBinding(gfv, attributes);
            }
        }
    }
}
