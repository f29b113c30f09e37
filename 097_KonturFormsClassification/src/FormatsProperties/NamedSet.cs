/*
 * A set of extendable sets of SetItem that carries a name. When it is built from XML, the name is
 * the element's local name.
 */
using System.Collections.Generic;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
	public class NamedSet : SetOfExtendableSets<SetItem>
	{
		public NamedSet(XmlElement element)
			: base(element)
		{
			Name = element.LocalName;
		}

		public NamedSet(List<ExtendableSet<SetItem>> sets, string name)
			: base(sets)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
