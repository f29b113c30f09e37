/*
 * Builds the key-value requisites for billing accounts. VCS and stream accounts carry the domain
 * id and the domain URL under a product-specific key. On-prem accounts carry the INN and the
 * on-prem key.
 */
using Portal.BillingAccounts;

namespace TelnoVik.Talk.Billing;

public static class TalkBillingRequisites
{
    private const string DomainIdKey = "domain";
    private const string DomainUrlRequisite = "talk/name";
    private const string InnRequisite = "talk/inn";
    private const string OnPremKeyRequisite = "talk/onpremkey";
    private const string StreamNameRequisite = "stream/name";

    public static BillingRequisites MakeVcsBillingRequisites(string domainId, string domainUrl)
    {
        var result = new BillingRequisites();
        result[DomainIdKey] = domainId;
        result[DomainUrlRequisite] = domainUrl;
        return result;
    }

    public static BillingRequisites MakeStreamBillingRequisites(string domainId, string domainUrl)
    {
        var result = new BillingRequisites();
        result[DomainIdKey] = domainId;
        // Stream accounts store the domain URL under "stream/name" instead of "talk/name".
        result[StreamNameRequisite] = domainUrl;
        return result;
    }

    public static BillingRequisites MakeBillingRequisitesForOnPrem(string inn, string onPremKey)
    {
        var result = new BillingRequisites();
        result[InnRequisite] = inn;
        result[OnPremKeyRequisite] = onPremKey;
        return result;
    }
}
