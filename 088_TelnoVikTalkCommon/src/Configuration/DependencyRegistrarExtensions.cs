/*
 * Picks an implementation from the deployment flavour and from whether optional settings are
 * present. It then builds that implementation by resolving its constructor arguments from the
 * service provider.
 */
using System;
using System.Linq;

namespace TelnoVik.Talk.Common.Configuration;

public static class DependencyRegistrarExtensions
{
    public static TType RegisterOptOnPremSingleton<TType, TImpl, TNoopImpl>(this IServiceProvider resolver, params string[] optionals)
        where TType : class
        where TImpl : class, TType
        where TNoopImpl : class, TType
    {
        // Cloud always gets TImpl; on-prem gets the no-op when the list is empty or any value is
        // blank, for example ["host", ""].
        var type = EnvironmentSettings.IsOnPrem() && (optionals.Length == 0 || optionals.Any(string.IsNullOrWhiteSpace))
                       ? typeof(TNoopImpl)
                       : typeof(TImpl);

        return Construct<TType>(resolver, type);
    }

    public static TType RegisterOptOnPremSingleton<TType, TCloudImpl, TOnPremImpl, TNoopImpl>(this IServiceProvider resolver, params string[] optionalsForOnPrem)
        where TType : class
        where TCloudImpl : class, TType
        where TNoopImpl : class, TType
    {
        // Unlike the first overload, an empty list on-prem selects TOnPremImpl. Only a non-empty
        // list with a blank value selects the no-op, and cloud always gets TCloudImpl.
        var type = !EnvironmentSettings.IsOnPrem() || (optionalsForOnPrem.Length != 0 && optionalsForOnPrem.Any(string.IsNullOrWhiteSpace))
                       ? EnvironmentSettings.IsOnPrem()
                             ? typeof(TNoopImpl)
                             : typeof(TCloudImpl)
                       : typeof(TOnPremImpl);

        return Construct<TType>(resolver, type);
    }

    private static TType Construct<TType>(IServiceProvider resolver, Type type)
    {
        var typeConstructor = type.GetConstructors().First();

        // GetService returns null for unregistered types, so such parameters receive null.
        var args = typeConstructor.GetParameters()
                                  .Select(p => resolver.GetService(p.ParameterType))
                                  .ToArray();

        return (TType)typeConstructor.Invoke(args);
    }
}
