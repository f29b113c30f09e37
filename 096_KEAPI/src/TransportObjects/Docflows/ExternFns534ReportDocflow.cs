/*
 * Docflow whose description is ExternReportDescription; the copy constructor turns a generic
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
	public class ExternFns534ReportDocflow : ExternDocflow<ExternReportDescription>
	{
		public ExternFns534ReportDocflow() {}

		public ExternFns534ReportDocflow(ExternDocflow<ExternReportDescription> docflow) : base(docflow) {}
	}
}
