/*
 * A format binding whose condition is a mask condition read from the same XML element.
 */
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
	public class MaskFormatBinding : FormatBinding
	{
		public MaskFormatBinding(XmlElement element)
			: base(element)
		{
			this.condition = new MaskFormatBindingCondition(element);
		}
	}
}
