/*
 * Shared Vostok request strategies that each client picks per call. The sequential ones try
 * replicas one at a time over 1 or 2 equal timeout slices; the forking ones add parallel attempts
 * after equal delays, up to 2 or 3 at once.
 */
using System;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Core.Strategies.DelayProviders;
using Vostok.Clusterclient.Core.Strategies.TimeoutProviders;

namespace Portal.Common
{
    internal static class RequestStrategy
    {
        public static readonly IRequestStrategy Sequential1
            = new SequentialRequestStrategy(new EqualTimeoutsProvider(1));

        public static readonly IRequestStrategy Sequential2
            = new SequentialRequestStrategy(new EqualTimeoutsProvider(2));

        public static readonly IRequestStrategy Forking2
            = new ForkingRequestStrategy(new EqualDelaysProvider(3), 2);

        public static readonly IRequestStrategy Forking3
            = new ForkingRequestStrategy(new EqualDelaysProvider(3), 3);

        /// <summary>
        /// Like Forking3, except that the first extra attempt fires after a fixed 500 ms.
        /// </summary>
        public static readonly IRequestStrategy MinimalTimeFirstFireForking3
            = new ForkingRequestStrategy(new FixedThenEqualDelaysProvider(3, TimeSpan.FromMilliseconds(500)), 3);
    }
}
