namespace TelnoVik.Talk.Limiter;

public interface IRateLimiterServiceBuilder
{
    /// <summary>
    /// The limiter named <paramref name="name"/> in <paramref name="scope"/>: at most <paramref name="limit"/> tries a key set
    /// within <paramref name="interval"/>. The same name and scope give the same limiter.
    /// </summary>
    IRateLimiterService GetLimiterService(string name, int limit, TimeSpan interval, string scope);
}
