/*
 * Docflow with an ExternFss4ReportDescription, as returned by a query; the second constructor
 * copies an existing generic docflow of the same description into this type.
 */
namespace KE.API.TransportObjects.Docflows
{
	using System;
	using System.Xml.Serialization;
	using KE.API.TransportObjects.DocflowDescriptions;
	using KE.API.Tools.Http.Xml;

	/// <summary>
	/// Документооборот
	/// 
	/// На выход при запросе
	/// </summary>
	[Serializable]
	[XmlRoot("docflow")]
	public class ExternFss4ReportDocflow : ExternDocflow<ExternFss4ReportDescription>
	{
		public ExternFss4ReportDocflow() {}

		public ExternFss4ReportDocflow(ExternDocflow<ExternFss4ReportDescription> docflow) : base(docflow) {}
	}
}
