/*
 * Both factory methods return a new provider whose session is always an empty string and whose
 * invalidation does nothing.
 */
namespace TelnoVik.Talk.GarroRia.Services;

internal class NoopPortalSessionProvider : IPortalSessionProvider
{
    public Task<string> GetSession()
    {
        return Task.FromResult(string.Empty);
    }

    public void InvalidateSession()
    {
    }
}

public class NoopPortalSessionProviderFactory : IPortalSessionProviderFactory
{
    public IPortalSessionProvider CreateForPortalUser()
    {
        return new NoopPortalSessionProvider();
    }

    public IPortalSessionProvider CreateForClickhouseUser()
    {
        return new NoopPortalSessionProvider();
    }
}
