namespace KE.API.TransportObjects.DocflowDescriptions
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Дополнительная информация
	/// </summary>
	[Serializable]
	[XmlRoot("description")]
	public class ExternReportDescription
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
		/// Номер корректировки
		/// </summary>
		[XmlElement("correctionNumber")]
		public int CorrectionNumber { get; set; }

		/// <summary>
		/// Начало периода
		/// </summary>
		[XmlElement("periodBegin", DataType="dateTime")]
		public DateTime PeriodBegin { get; set; }

		/// <summary>
		/// Окончание периода
		/// </summary>
		[XmlElement("periodEnd", DataType="dateTime")]
		public DateTime PeriodEnd { get; set; }

		/// <summary>
		/// Код периода
		/// </summary>
		[XmlElement("periodCode")]
		public string PeriodCode { get; set; }
	}
}
