namespace KE.API.TransportObjects.Docflows
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Serialization;
	using KE.API.Tools.Http.Xml;

	[Serializable]
	[XmlRoot("docflow")]
	public class ExternDocflow<T> : ExternDocflowBase<T>
	{
		#region LinkRelations

		/// <summary>
		/// Hides the base LinkRelations; "transactions" is also the XML array element name for
		/// Transactions.
		/// </summary>
		public new class LinkRelations : KE.API.Tools.Http.LinkRelations
		{
			public const string Transactions = "transactions";
		}

		#endregion

		public ExternDocflow() {}

		/// <summary>
		/// Lets a typed subclass wrap a generic docflow. The lists and objects are assigned by
		/// reference, so both instances share them.
		/// </summary>
		public ExternDocflow(ExternDocflow<T> docflow)
		{
			Id = docflow.Id;
			Type = docflow.Type;
			Abonent = docflow.Abonent;
			User = docflow.User;
			Organization = docflow.Organization;
			Description = docflow.Description;
			Transactions = docflow.Transactions;
			Links = docflow.Links;
		}

		/// <summary>
		/// Транзакции, относящиеся к документообороту
		/// </summary>
		[XmlArray(LinkRelations.Transactions)]
		[XmlArrayItem("transaction")]
		public List<ExternTransactionInfo> Transactions { get; set; }

		/// <summary>
		/// Ссылки на связанные ресурсы
		/// </summary>
		[XmlElement("link")]
		public List<Link> Links { get; set; }

		public Link GetTransactionsLink()
		{
			// Links must be non-null here. A missing relation throws
			// ExternDocflowTransactionsLinkNotfoundException instead of returning null.
			Link link = Links.FirstOrDefault(a => a.Relation == LinkRelations.Transactions);
			if (link == null)
				throw new ExternDocflowTransactionsLinkNotfoundException();

			return link;
		}

        /// <summary>
        /// Поиск ссылки на транзакцию по типу. Если транзаукция еще не создана, ссылка не задана.
        /// </summary>
        public Link FindTransationLink(string transactionType)
        {
            // A null Transactions list means no transaction exists yet and gives null, not an
            // error. Types are matched by exact string equality.
            var transactionInfo = Transactions == null ? null : Transactions.FirstOrDefault(t => (t.Type == transactionType));
            if (transactionInfo == null)
                return null;

            // Only the first transaction of that type is used, and only its "self" link; null if
            // it has none.
            return transactionInfo.Links.FirstOrDefault(link => link.Relation == "self");
        }

        /// <summary>
        /// Возвращает ссылку на транзакцию по типу. Если транзакция еще не создана, бросит исключение.
        /// </summary>
        public Link GetTransationLink(string transactionType)
        {
            // Same lookup as FindTransationLink, but an absent link throws ApplicationException.
            var link = FindTransationLink(transactionType);

            if (link == null)
                throw new ApplicationException($"Не задана ссылка на транзакцию");

            return link;
        }
	}

	/// <summary>
	/// Отсутствует ссылка на список транзакций
	/// </summary>
	public class ExternDocflowTransactionsLinkNotfoundException : Exception {}
}
