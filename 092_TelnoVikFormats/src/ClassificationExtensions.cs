/*
 * Classifies a content stream with the resolver and returns the form together with its numeric id
 * through gfv. After a successful resolve, a seekable stream is rewound so that callers can read
 * it again. In the "stat" scenario only, a ResolveException gives a null form and a fixed fallback
 * gfv; in any other scenario the exception is rethrown.
 */
using System.IO;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core.Resolver;
using Kontur.FormsClassification.Resolver;

namespace TelnoVik.Formats
{
    internal static class ClassificationExtensions
    {
        public static Form Resolve(this IResolver resolver, Stream content, string scenarioName, out int gfv)
        {
            Form form;
            try
            {
                form = Resolve(content, scenarioName, resolver);
                gfv = form.Id;
            }
            catch (ResolveException)
            {
                if (scenarioName != "stat")
                    throw;
                form = null;
                gfv = 400101;
            }
            return form;
        }

        private static Form Resolve(Stream content, string scenarioName, IResolver resolver)
        {
            var val = resolver.Resolve(content, scenarioName);
            // The rewind happens only after Resolve returns normally; a stream that cannot seek is
            // left where the resolver stopped.
            if (content.CanSeek)
                content.Seek(0, SeekOrigin.Begin);
            return val;
        }
    }
}
