/*
 * A named long counter owned by one domain and stored as one document; its value changes through
 * $inc updates, not through its private setters.
 */
using Backyard.Data;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Domain;

public class DomainStatistics : IHasPrimaryKey<string>
{
    public static DomainStatistics Create(string domainId, string name, long value)
    {
        return new DomainStatistics(domainId, name, value);
    }



    /// <summary>
    /// Id is left unset here and is assigned when the document is inserted.
    /// </summary>
    internal DomainStatistics(string domainId, string name, long value)
    {
        DomainId = domainId;
        Name = name;
        StatisticsValue = value;
    }

    public string Name { get; private set; }
    public long StatisticsValue { get; private set; }
    public string DomainId { get; private set; }
    public string Id { get; private set; }
}
