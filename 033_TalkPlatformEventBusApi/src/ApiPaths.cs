/*
 * Relative route strings for the event and state endpoints, both under v1.
 */
namespace Talk.Platform.EventBus.Api;

public static class ApiPaths
{
    public const string Event = "v1/event";
    public const string State = "v1/state";
}
