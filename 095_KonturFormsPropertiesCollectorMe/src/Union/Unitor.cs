/*
 * Merges several rule documents into one. The result root takes the name and attributes of the
 * first document's root, or the name "math", and second-level elements are merged by name. Each
 * one's children are appended under the merged element and start with a comment that names their
 * source document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Union
{
    internal static class Unitor
    {
        private const string rootName = "math";

        public static XDocument Unit(IEnumerable<NamedDocument> documents)
        {
            XElement united = null;
            foreach (var namedDocument in documents)
            {
                if (united == null)
                {
                    // Only the first document's root name and attributes are used; attributes on
                    // later roots are dropped.
                    united = new XElement(namedDocument.Document.Root?.Name ?? rootName);
                    united.Add(namedDocument.Document.Root?.Attributes());
                }

                foreach (var element in namedDocument.Document.Root?.Elements() ?? Enumerable.Empty<XElement>())
                {
                    // Element returns the first child with that name, so same-named sections from
                    // different documents end up in one.
                    var res = united.Element(element.Name);
                    if (res == null)
                    {
                        res = new XElement(element.Name);
                        united.Add(res);
                    }

                    foreach (var descendant in element.Elements().ToList())
                    {
                        // The comment is inserted into the source element itself, so the caller's
                        // documents are changed; Add then copies the element because it still has
                        // a parent.
                        descendant.AddFirst(new XComment($"from '{namedDocument.Name}'"));
                        res.Add(descendant);
                    }
                }
            }
            // With no documents the result is an empty math root.
            return new XDocument(united ?? new XElement(rootName));
        }
    }
}
