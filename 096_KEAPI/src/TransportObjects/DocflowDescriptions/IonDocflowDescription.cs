namespace KE.API.TransportObjects.DocflowDescriptions
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Дополнительная информация
	/// </summary>
	[Serializable]
	[XmlRoot("description")]
	public class IonDocflowDescription
	{
		/// <summary>
		/// Код организации - получателя
		/// </summary>
		[XmlElement("recipient")]
		public string Recipient { get; set; }

		/// <summary>
		/// Код организации - получателя конечного
		/// </summary>
		[XmlElement("finalRecipient")]
		public string FinalRecipient { get; set; }

		/// <summary>
		/// GFV
		/// </summary>
		[XmlElement("gfv")]
		public int GFV { get; set; }

		/// <summary>
		/// Код услуги
		/// </summary>
		[XmlElement("serviceCode")]
		public string ServiceCode { get; set; }
	}
}
