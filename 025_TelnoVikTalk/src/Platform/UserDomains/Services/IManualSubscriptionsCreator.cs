/*
 * Three asynchronous operations, each taking a whole UserDomain, that create or update
 * subscriptions and feature options from it. None of them returns a result.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services;

public interface IManualSubscriptionsCreator
{
    Task CreateManualSubscriptionsFromDomain(Domain.UserDomain domain);

    Task CreateFeatureOptionsFromDomain(Domain.UserDomain domain);

    Task UpdateSubscriptionsFromDomainFeatures(Domain.UserDomain domain);
}
