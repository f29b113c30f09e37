using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Common.Mimicry
{
    /// <summary>
    /// Delegates of the compiled bundles, declared here so a bundle needs no other assembly.
    /// </summary>
    public delegate TResult FlashFunc<in T, out TResult>(T arg);

    public delegate TResult FlashFunc<in T1, in T2, in T3, out TResult>(T1 arg1, T2 arg2, T3 arg3);

    public static class EnumerableExtensionsFlashFunc
    {
        public static IEnumerable<TResult> Select<T, TResult>(IEnumerable<T> source, FlashFunc<T, TResult> selector)
        {
            foreach (var item in source)
                yield return selector(item);
        }
    }
}
