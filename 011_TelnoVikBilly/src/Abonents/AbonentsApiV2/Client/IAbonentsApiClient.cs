using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client;

/// <summary>
/// One entry point to the v2 abonents API, as AbonentsApiClient builds it.
/// </summary>
public interface IAbonentsApiClient
{
    IAbonentsClient Abonents { get; }
    IRequisitesClient Requisites { get; }
    IMarksClient Marks { get; }
    IGlobalsClient Globals { get; }
}
