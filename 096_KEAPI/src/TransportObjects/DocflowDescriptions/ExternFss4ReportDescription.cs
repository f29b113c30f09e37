namespace KE.API.TransportObjects.DocflowDescriptions
{
	using System;
	using System.Xml.Serialization;

	[Serializable]
	[XmlRoot("description")]
	public class ExternFss4ReportDescription
	{
		/// <summary>
		/// Код формы отчета по ОКУД данная формат отчета
		/// </summary>
		[Obsolete("KE.API также поддерживает задание GFV вместо FormVersion, в этом случае переданный FormVersion будет игнорироваться")]
		[XmlElement("gfv")]
		public string GFV { get; set; }

		/// <summary>
		/// Per the Obsolete note on GFV, this value is ignored when GFV is set. Both elements are
		/// still serialized when both are non-null.
		/// </summary>
		[XmlElement("formVersion")]
		public string FormVersion { get; set; }

		/// <summary>
		/// Регистрационный номер в ФСС
		/// </summary>
		[XmlElement("regNumber")]
		public string Sender { get; set; }
	}
}
