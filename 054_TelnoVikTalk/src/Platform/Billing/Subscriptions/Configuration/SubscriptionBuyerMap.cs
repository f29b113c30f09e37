/*
 * Maps the abstract buyer type with a required discriminator and registers its three subtypes, so
 * stored buyers can be read back as the matching subclass.
 */
using Backyard.Data.MongoDb;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Configuration;

internal class SubscriptionBuyerMap : MongoClassMap<SubscriptionBuyerBase>
{
    public SubscriptionBuyerMap()
    {
        SetDiscriminatorIsRequired(true);
        AddKnownType(typeof(SubscriptionBuyerIndividual));
        AddKnownType(typeof(SubscriptionBuyerLegal));
        AddKnownType(typeof(SubscriptionBuyerPerson));
    }
}
