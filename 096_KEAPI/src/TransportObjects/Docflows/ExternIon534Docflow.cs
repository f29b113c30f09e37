/*
 * ION-534 docflow with an IonDocflowDescription. It also implements IExternDocflow by naming the
 * transaction and document types that hold the date confirmation.
 */
namespace KE.API.TransportObjects.Docflows
{
	using System;
	using System.Xml.Serialization;
	using KE.API.TransportObjects.Constants.Ion534;
	using KE.API.TransportObjects.DocflowDescriptions;
	using KE.API.Tools.Http.Xml;

	[Serializable]
	[XmlRoot("docflow")]
	public class ExternIon534Docflow : ExternDocflow<IonDocflowDescription>, IExternDocflow
	{
		public ExternIon534Docflow() {}

		public ExternIon534Docflow(ExternDocflow<IonDocflowDescription> docflow) : base(docflow) {}

		/// <summary>
		/// The date confirmation belongs to the IonRequest transaction, not to a transaction of its
		/// own.
		/// </summary>
		public string DateConfirmationTransactionName
		{
			get { return Ion534TransactionTypes.IonRequest; }
		}

		public string DateConfirmationDocumentType
		{
			get
			{
				return Ion534DocumentTypes.DateConfirmation;
			}
		}
	}
}
