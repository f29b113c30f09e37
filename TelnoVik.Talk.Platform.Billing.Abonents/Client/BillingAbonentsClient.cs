// Own assembly TelnoVik.Talk.Platform.Billing.Abonents, which the first commit does not hold; written from its callers (parts 012 and 054).
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents;
using TelnoVik.Billy.OrdersApi.Client;
using TelnoVik.Talk.GarroRia.Configuration;
using TelnoVik.Talk.Platform.Billing.Abonents.Models;
using Vostok.Logging.Abstractions;
using Abonent = TelnoVik.Talk.Platform.Billing.Abonents.Models.Abonent;

namespace TelnoVik.Talk.Platform.Billing.Abonents.Client;

/// <summary>
/// Reads abonents through the abonents section of the billing orders API, authenticated with the portal key.
/// </summary>
public class BillingAbonentsClient : IBillingAbonentsClient
{
    /// <summary>
    /// The orders API client is built once by the constructor and serves both lookups.
    /// </summary>
    private readonly IBillingOrdersApiClient _ordersApiClient;

    public BillingAbonentsClient(PortalServiceConfiguration portalServiceConfiguration, ILog log)
    {
        // The portal key must be text in Guid form, or the constructor throws before the client
        // exists.
        _ordersApiClient = BillingOrdersApiClientFactory.NginxInstance.Create(new Guid(portalServiceConfiguration.PortalApiKey), log);
    }

    public async Task<Abonent> GetAbonentById(Guid abonentId)
    {
        var abonent = (await _ordersApiClient.Abonents.GetByIdAsync(abonentId)).EnsuredValue;
        // Client type maps legal entity to Legal and individual businessman to Individual; any
        // other type, or absent requisites, gives Person, and then name, INN and KPP stay null.
        return new Abonent
        {
            Id = abonent.AbonentId,
            Name = abonent.Requisites?.Name,
            Type = abonent.Requisites?.ClientType switch
            {
                ClientType.LegalEntity => AbonentType.Legal,
                ClientType.IndividualBusinessman => AbonentType.Individual,
                _ => AbonentType.Person,
            },
            InnKpp = new InnKpp {Inn = abonent.Requisites?.Inn, Kpp = abonent.Requisites?.Kpp?.Value},
        };
    }

    public async Task<Guid?> GetAbonentId(Guid billingAccountId)
    {
        var abonents = (await _ordersApiClient.Abonents.GetAsync(accountId: billingAccountId)).EnsuredValue;
        // When billing lists several abonents for the account, only the first is returned; an
        // empty or null list gives null.
        return abonents?.FirstOrDefault()?.AbonentId;
    }
}
