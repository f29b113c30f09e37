namespace KE.API.TransportObjects.Docflows
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Документооборот
	///
	/// На вход при создании
	/// </summary>
	[Serializable]
	[XmlRoot("docflow")]
	public class ExternDocflowCreate<T> : ExternDocflowBase<T>
	{
		/// <summary>
		/// Личность, от имени которой создается документооборот.
		/// </summary>
		[XmlElement("portalUserId")]
		public ExternUuid PortalUserId { get; set; }

		/// <summary>
		/// Сертификат организации, от имени которой создается документооборот.
		/// Если не передан, используется сертификат организации, указанный в объекте Person (портального пользователя).
		/// </summary>
		[XmlElement("certificate")]
		public CertificateInfo CertificateInfo { get; set; }

		/// <summary>
		/// Дополнительные сертификаты для создания транзакции
		/// </summary>
		[XmlArray("additionalCertificates")]
		[XmlArrayItem("additionalCertificate")]
		public AdditionalCertificateInfo[] AdditionalCertificates { get; set; }

		/// <summary>
		/// Документы, которые необходимо создать при первичном создании Документооборота для основной транзакции, если есть.
		/// </summary>
		[XmlArray("documents")]
		[XmlArrayItem("document")]
		public ExternDocument[] Documents { get; set; }
	}
}
