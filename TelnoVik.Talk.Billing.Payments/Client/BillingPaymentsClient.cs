// Own assembly TelnoVik.Talk.Billing.Payments, which the first commit does not hold; written from its caller (part 012).
using System.Net;
using Microsoft.Extensions.Configuration;

namespace TelnoVik.Talk.Billing.Payments.Client;

/// <summary>
/// Asks the billing payments API (section "BillingPayments": Url) for the recurrent payments page:
/// GET {Url}/v1/abonents/{abonentId}/recurrent-page-link answers the link as text, 404 when there is none.
/// </summary>
public class BillingPaymentsClient : IBillingPaymentsClient
{
    private readonly HttpClient _httpClient = new();
    private readonly string _url;

    public BillingPaymentsClient(IConfiguration configuration)
    {
        _url = configuration["BillingPayments:Url"]?.TrimEnd('/');
    }

    public async Task<string> GetRecurrentPageLinkByAbonent(Guid abonentId)
    {
        using var response = await _httpClient.GetAsync($"{_url}/v1/abonents/{abonentId}/recurrent-page-link");
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;
        response.EnsureSuccessStatusCode();
        var link = (await response.Content.ReadAsStringAsync()).Trim().Trim('"');
        return link.Length == 0 ? null : link;
    }
}
