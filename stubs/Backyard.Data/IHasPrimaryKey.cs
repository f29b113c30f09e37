// Stand-in for Backyard.Data (Backyard data abstractions, not served by any registry): an entity with a primary key.
namespace Backyard.Data;

public interface IHasPrimaryKey<out TKey>
{
    TKey Id { get; }
}
