/*
 * Holds a value produced by a cache factory and whether FailoverCache should store it; when it
 * should not, FailoverCache keeps any old entry for that key.
 */
namespace Portal.ClientEx.Common.Caching
{
    internal class CacheFactoryResult<TValue>
    {
        public CacheFactoryResult(bool shouldBeCached, TValue result)
        {
            ShouldBeCached = shouldBeCached;
            Result = result;
        }
        
        public bool ShouldBeCached { get; }
        
        public TValue Result { get; }
        
    }
}
