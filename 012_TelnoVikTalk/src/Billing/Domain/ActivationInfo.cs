/*
 * Record of one code activation: which domain and billing account, which product and code, when,
 * and by whom. It is stored through ActivationInfoMap.
 */
using System;

using Backyard.Data;

namespace TelnoVik.Talk.Billing.Domain;

public class ActivationInfo : IHasPrimaryKey<string>
{
    /// <summary>
    /// Private parameterless constructor so the serializer can create instances.
    /// </summary>
    private ActivationInfo()
    {
    }

    public ActivationInfo(string domainId, string billingAccount, BillingProduct billingProduct, string billingActivationCode, DateTime activationTime, string activatedBy)
    {
        DomainId = domainId;
        BillingAccount = billingAccount;
        BillingProduct = billingProduct;
        BillingActivationCode = billingActivationCode;
        ActivationTime = activationTime;
        ActivatedBy = activatedBy;
    }

    /// <summary>
    /// The public constructor does not set Id, so it is filled on insert by the id generator set in
    /// the mapping.
    /// </summary>
    public string Id { get; private set; }
    public string DomainId { get; private set; }
    public string BillingAccount { get; private set; }
    public BillingProduct BillingProduct { get; private set; }
    public string BillingActivationCode { get; private set; }
    public DateTime ActivationTime { get; private set; }
    public string ActivatedBy { get; private set; }
}
