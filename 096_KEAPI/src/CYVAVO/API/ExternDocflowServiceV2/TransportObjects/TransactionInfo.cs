/*
 * Carries a transaction's id, type and links, and gives it value equality. Two instances are equal
 * when they have equal ids, identical type strings and the same links in the same order. The hash
 * code is built from the same three parts, so equal instances hash alike.
 */
using System.Collections.Generic;
using System.Linq;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;
using KE.API.TransportObjects;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class TransactionInfo
    {
        public List<Link> GetGenerateTransactionLinks()
        {
            // Uses the nested GeneratePrefix constant to select links whose non-null relation
            // starts with "generate-". Links must not be null.
            return Links.Where(link => link.Rel != null && link.Rel.StartsWith(TransactionInfoLinkRelations.GeneratePrefix)).ToList();
        }

        public ExternUuid Id { get; set; }
        public string Type { get; set; }
        public List<Link> Links { get; set; }

        protected bool Equals(TransactionInfo other)
        {
            // Links count as equal when both are null, or when both are set and equal element by
            // element in order. A null list never equals an empty one.
            return Equals(Id, other.Id) && string.Equals(Type, other.Type) && (Links == null && other.Links == null || Links != null && other.Links != null && Links.SequenceEqual(other.Links));
        }

        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj)) return false;
            if(ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so an instance of a derived type never equals
            // a base TransactionInfo.
            if(obj.GetType() != GetType()) return false;
            return Equals((TransactionInfo)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-397 steps wrap on overflow instead of throwing. For
            // example, a null Id and null Links leave only Type's hash: 0*397 XOR h gives h, and
            // XOR 0 keeps h.
            unchecked
            {
                var hashCode = Id?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (Type?.GetHashCode() ?? 0);
                // Links are folded in list order, so reordering them changes the hash, in line
                // with the order-sensitive SequenceEqual in Equals. A null link adds 0.
                hashCode = (hashCode * 397) ^ (Links?.Aggregate(0, (h, link) => (h * 397) ^ (link?.GetHashCode() ?? 0)) ?? 0);
                return hashCode;
            }
        }

        public class TransactionInfoLinkRelations : LinkRelations
        {
            public const string GeneratePrefix = "generate-";
        }
    }
}
