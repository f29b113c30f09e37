using System.Reflection;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public static partial class FeaturePipeline
{
    /// <summary>
    /// Sums two limits of one feature with the Summarize of FeatureLimitExtensions written for that type, or with the
    /// generic one (Available OR-ed) where the type has none; a null side gives the other side.
    /// </summary>
    private static T CallSummarize<T>(T a, T b)
        where T : FeatureLimit
    {
        return SummarizeOf<T>.Summarize(a, b);
    }

    private static class SummarizeOf<T>
        where T : FeatureLimit
    {
        public static readonly Func<T, T, T> Summarize = Find();

        private static Func<T, T, T> Find()
        {
            var specific = typeof(FeatureLimitExtensions).GetMethod(nameof(FeatureLimitExtensions.Summarize),
                                                                    BindingFlags.Public | BindingFlags.Static, [typeof(T), typeof(T)]);
            if (specific is {IsGenericMethodDefinition: false} && specific.ReturnType == typeof(T))
                return specific.CreateDelegate<Func<T, T, T>>();
            if (typeof(T).GetConstructor(Type.EmptyTypes) != null)
                return typeof(FeatureLimitExtensions).GetMethods(BindingFlags.Public | BindingFlags.Static)
                                                     .Single(m => m.Name == nameof(FeatureLimitExtensions.Summarize) && m.IsGenericMethodDefinition)
                                                     .MakeGenericMethod(typeof(T))
                                                     .CreateDelegate<Func<T, T, T>>();
            // No way to build a fresh limit: the side that grants the feature is kept.
            return (a, b) => a == null ? b : b == null ? a : a.Available || !b.Available ? a : b;
        }
    }
}
