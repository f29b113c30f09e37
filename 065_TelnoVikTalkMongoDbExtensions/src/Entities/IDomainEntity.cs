/*
 * Contract for entities that expose a read-only string domain identifier.
 */
namespace TelnoVik.Talk.MongoDb.Extensions.Entities;

public interface IDomainEntity
{
    string DomainId {get;}
}
