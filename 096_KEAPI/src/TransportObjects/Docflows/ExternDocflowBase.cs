namespace KE.API.TransportObjects.Docflows
{
	using System.Xml.Serialization;

	/// <summary>
	/// Fields shared by create requests and returned docflows. T is the service-specific payload
	/// written under "description". Null Abonent, User or Organization elements are omitted from
	/// the XML, so the defaults described on those properties apply.
	/// </summary>
	public abstract class ExternDocflowBase<T> : IExternAuoProvider
    {
        /// <summary>
        /// Идентификатор документооборота
        /// </summary>
        [XmlElement("id")]
        public ExternUuid Id { get; set; }

        /// <summary>
        /// Тип документооборота.
        /// </summary>
        [XmlElement("type")]
        public ExternDocFlowEnum Type { get; set; }

        /// <summary>
        /// Идентификатор абонентского ящика.
        /// Должен быть передан, если пользователь состоит в нескольких абонентских ящиках с ролью КЭДО
        /// </summary>
        [XmlElement("abonent")]
        public ExternUuidInAttribute Abonent { get; set; }

        /// <summary>
        /// Пользователь. Если не передан, используется идентификатор авторизованного пользователя
        /// </summary>
        [XmlElement("user")]
        public ExternUuidInAttribute User { get; set; }

        /// <summary>
        /// Организация. Если не передана, используется основная организация из объекта Person пользователя
        /// </summary>
        [XmlElement("organization")]
        public ExternUuidInAttribute Organization { get; set; }
        
        /// <summary>
        /// Дополнительная информация
        /// </summary>
        [XmlElement("description")]
        public T Description { get; set; }
	}
}
