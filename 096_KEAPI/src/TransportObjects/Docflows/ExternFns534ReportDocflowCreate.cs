/*
 * Docflow creation request whose description is ExternReportDescription; it adds no members.
 */
namespace KE.API.TransportObjects.Docflows
{
	using System.Xml.Serialization;
	using KE.API.TransportObjects.DocflowDescriptions;

	public class ExternFns534ReportDocflowCreate : ExternDocflowCreate<ExternReportDescription> {}
}
