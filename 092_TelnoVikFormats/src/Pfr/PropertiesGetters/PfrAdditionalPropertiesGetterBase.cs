/*
 * Base for getters that read requisites through XmlRequisiteReaderV2. Its constructor rewinds the
 * seekable stream and wraps it in an XmlTextReader without a resolver, passing the classification
 * snapshot's ClassificationTrash and the form version.
 */
using System.IO;
using System.Xml;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
	internal abstract class PfrAdditionalPropertiesGetterBase : IAdditionalPropertiesGetter
	{
		protected readonly XmlRequisiteReaderBase requisiteReader;

		protected PfrAdditionalPropertiesGetterBase(Stream content, IClassificationProvider classificationProvider, int gfv)
		{
			content.Seek(0, SeekOrigin.Begin);
			requisiteReader = new XmlRequisiteReaderV2(new XmlTextReader(content) {XmlResolver = null}, classificationProvider.Snapshot.ClassificationTrash, gfv);
		}

		public abstract System.Collections.Generic.HashSet<PropEntry> GetAdditionalProperties();
	}
}
