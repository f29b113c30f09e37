/*
 * Contract that supplies a session string asynchronously and lets callers invalidate it
 * synchronously.
 */
namespace TelnoVik.Talk.GarroRia.Services;

public interface IPortalSessionProvider
{
    Task<string> GetSession();
    void InvalidateSession();
}
