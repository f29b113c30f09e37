// Stand-in for Vostok.Commons.Threading (not served by any registry): random numbers safe to draw
// from many threads (one generator per thread).
using System;

namespace Vostok.Commons.Threading
{
    public static class ThreadSafeRandom
    {
        [ThreadStatic]
        private static Random random;

        private static Random Random => random ??= new Random(Guid.NewGuid().GetHashCode());

        /// <summary>A number in [0, 1).</summary>
        public static double NextDouble() => Random.NextDouble();
    }
}
