/*
 * Docflow whose description is ExternStatReportDescription; the copy constructor turns a generic
 * docflow into this type by way of the base class.
 */
namespace KE.API.TransportObjects.Docflows
{
	using System;
	using System.Xml.Serialization;
	using KE.API.TransportObjects.DocflowDescriptions;
	using KE.API.Tools.Http.Xml;

	[Serializable]
	[XmlRoot("docflow")]
	public class ExternStatReportDocflow : ExternDocflow<ExternStatReportDescription>
	{
		public ExternStatReportDocflow() {}

		public ExternStatReportDocflow(ExternDocflow<ExternStatReportDescription> docflow) : base(docflow) {}
	}
}
