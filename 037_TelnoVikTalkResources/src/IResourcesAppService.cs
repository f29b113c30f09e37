namespace TelnoVik.Talk.Resources;

/// <summary>
/// Application service over resources of one type.
/// </summary>
public interface IResourcesAppService<T>
    where T : Resource
{
}
