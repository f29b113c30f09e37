/*
 * Shared root of resource services, naming the resource type each one serves.
 */
namespace TelnoVik.Talk.Resources.Services;

public interface IResourceServiceBase
{
    ResourceType ResourceType { get; }
}
