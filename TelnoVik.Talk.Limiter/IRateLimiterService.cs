namespace TelnoVik.Talk.Limiter;

public interface IRateLimiterService
{
    /// <summary>
    /// Counts a try for the key set: the tries left after it, or -1 when the limit was already reached (the try is not counted).
    /// </summary>
    Task<long> AddTry(params string[] keys);
}
