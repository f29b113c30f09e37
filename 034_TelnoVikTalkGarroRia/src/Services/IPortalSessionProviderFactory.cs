/*
 * Contract for creating session providers, one for the portal user and one for the Clickhouse
 * user.
 */
namespace TelnoVik.Talk.GarroRia.Services;

public interface IPortalSessionProviderFactory
{
    IPortalSessionProvider CreateForPortalUser();

    IPortalSessionProvider CreateForClickhouseUser();
}
