/*
 * Persisted named counter owned by one domain: a name, a long value and a domain id, plus an Id
 * that the Mongo map generates on insert, since Create leaves it unset.
 */
using Backyard.Data;

using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Domain
{
    public class DomainStatistics : IHasPrimaryKey<string>
    {
        internal DomainStatistics(string domainId, string name, long value)
        {
            DomainId = domainId;
            Name = name;
            StatisticsValue = value;
        }

        /// <summary>
        /// Private parameterless constructor for deserialization; the properties then get their
        /// values from the stored document.
        /// </summary>
        [UsedAsBsonConstructor]
        private DomainStatistics()
        {
        }

        public static DomainStatistics Create(string domainId, string name, long value)
        {
            return new DomainStatistics(domainId, name, value);
        }

        public string Name { get; private set; }
        public long StatisticsValue { get; private set; }
        public string DomainId { get; private set; }

        public string Id { get; private set; }
    }
}
