// Stand-in for Backyard.Data (not served by any registry): the exceptions the repositories throw.
namespace Backyard.Data;

public class BackyardException : Exception
{
    public BackyardException(string message)
        : base(message)
    {
    }

    public BackyardException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

/// <summary>Every optimistic (compare-and-swap) update of the entity lost to a concurrent writer.</summary>
public class ConcurrencyUpdateBackyardException<TEntity> : BackyardException
{
    public ConcurrencyUpdateBackyardException(object id)
        : base($"Entity {typeof(TEntity).Name} with id = {id} was changed concurrently; the update was not applied.")
    {
        Id = id;
    }

    public object Id { get; }
}
