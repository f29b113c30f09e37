/*
 * Settings bound from the KStore section: a service URL, plus scenario and product ids for each
 * product. The top-level single-product fields are marked obsolete.
 */
using System.Collections.Generic;

using TelnoVik.Talk.Billing.Common.Domain;

namespace TelnoVik.Talk.Billing.Configuration;

public class KStoreConfiguration
{
    public string Url { get; set; } = string.Empty;

    [System.Obsolete]
    public string SaleScenarioId { get; set; } = string.Empty;

    [System.Obsolete]
    public string ProlongScenarioId { get; set; } = string.Empty;

    [System.Obsolete]
    public string ProductId { get; set; } = string.Empty;

    public List<KStoreProductConfiguration> KStoreProductConfigurations { get; set; } = new ();
}

public class KStoreProductConfiguration
{
    /// <summary>
    /// Product to which this entry's scenario and product ids apply.
    /// </summary>
    public TalkProduct TalkProduct { get; set; }
    public string SaleScenarioId { get; set; } = string.Empty;
    public string ProlongScenarioId { get; set; } = string.Empty;
    public string ProductId { get; set; } = string.Empty;
}
