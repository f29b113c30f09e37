/*
 * Groups the abonents API sub-clients behind one object: the abonents, requisites and marks
 * clients are built from the same command factory, serializer and timeout, so all three share one
 * transport setup, while the globals client is created with no arguments.
 */
using System;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client;

public class AbonentsApiClient : IAbonentsApiClient
{
    public IAbonentsClient Abonents { get; }
    public IRequisitesClient Requisites { get; }
    public IMarksClient Marks { get; }
    public IGlobalsClient Globals { get; }

    public AbonentsApiClient(NetworkCommandFactory networkCommandFactory, ISerializer serializer, TimeSpan requestTimeout)
    {
        Abonents = new AbonentsClient(networkCommandFactory, serializer, requestTimeout);
        Requisites = new RequisitesClient(networkCommandFactory, serializer, requestTimeout);
        Marks = new MarksClient(networkCommandFactory, serializer, requestTimeout);
        Globals = new GlobalsClient();
    }
}
