/*
 * Looks up the resource service for a resource type as the requested interface.
 */
namespace TelnoVik.Talk.Resources.Services;

public interface IResourceServiceProvider
{
    T GetResourceService<T>(ResourceType resourceType) where T : IResourceServiceBase;
}
