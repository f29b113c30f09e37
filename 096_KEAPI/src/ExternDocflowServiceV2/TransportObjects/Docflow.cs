/*
 * Docflow record with its transactions and links. Transactions are looked up by type
 * case-insensitively, and one lookup variant throws when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class Docflow : IHasAuo, IHasLinks
    {
        public Guid Id { get; set; }

        public ExternDocFlowEnum Type { get; set; }
        
        public DocflowStateDescription StateDescription { get; set; }
        
        public Dictionary<string, string> Description { get; set; }

        public List<Transaction> Transactions { get; set; }

        public Guid AbonentId { get; set; }
        
        public Guid UserId { get; set; }

        public Guid OrganizationId { get; set; }

        public List<Link> Links { get; set; }

        public DateTime SendDate { get; set; }
        
        public DateTime? LastChangeDate { get; set; }
        
		/// <summary>
		/// Throws ApplicationException naming the requested type and this docflow's ToString text
		/// when FindTransaction returns null.
		/// </summary>
		public Transaction GetTransaction(string transactionType)
		{
			Transaction result = FindTransaction(transactionType);
			if (result == null)
				throw new ApplicationException($"Транзакция '{transactionType}' не найдена в ДО. {this}");
			return result;
		}		
		/// <summary>
		/// Returns the first transaction whose Type equals the argument under invariant
		/// case-insensitive comparison, or null. A null Transactions list makes FirstOrDefault
		/// throw ArgumentNullException.
		/// </summary>
		public Transaction FindTransaction(string transactionType)
		{
			return Transactions.FirstOrDefault(t => string.Equals(t.Type, transactionType, StringComparison.InvariantCultureIgnoreCase));
		}		
		public override string ToString()
		{
			return $"Тип ДО: '{Type}', идентификатор: '{Id}'";
		}
    }
}
