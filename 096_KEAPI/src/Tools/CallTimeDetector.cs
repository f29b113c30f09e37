namespace KE.API.Tools
{
    using System;

    internal class CallTimeDetector
    {
        #region consts

        /// <summary>
        /// Static, so every instance locks on the same object.
        /// </summary>
        private static readonly object syncRoot = new object();

        private long lastClearCacheOperationTicks;
        private readonly long maxCacheAgeTicks;
        private readonly Func<long> getCurrentTicks;

        #endregion

        #region construct

        /// <summary>
        /// Конструктор объекта, предназначенного для того, чтобы различать вызов метода первый раз, или не первый раз.
        /// </summary>
        /// <param name="maxCacheAgeTicks">Время жизни кэша в TimeSpan.TicksPerMillisecond.</param>
        internal CallTimeDetector(long maxCacheAgeTicks)
        {
            // A positive age is required; the window is measured in DateTime ticks of 100 ns.
            if (maxCacheAgeTicks <= 0)
                throw new ArgumentException("maxCacheAgeTicks <= 0", "maxCacheAgeTicks");

            this.maxCacheAgeTicks = maxCacheAgeTicks;
            // Uses local-time ticks, so a clock change shifts the window.
            getCurrentTicks = () => DateTime.Now.Ticks;
        }

        #endregion

        #region additional

        /// <summary>
        /// Определить, вызван ли метод первый раз.
        /// </summary>
        /// <returns>Если истина - метод вызван первый раз</returns>
        public bool Tick()
        {
            //lock оставлен исключительно для того, чтобы избежать избыточных конфликтов чтения/записи memory.
            lock (syncRoot)
            {
                var currenttime = getCurrentTicks();
                // The first call, or one made after the window has passed, returns true and
                // restarts the window. With max 10 000 000 ticks (1 s): a call at 0.5 s returns
                // false, a call at 1.2 s returns true. Elapsed time must strictly exceed the max.
                if (lastClearCacheOperationTicks == 0 || currenttime - lastClearCacheOperationTicks > maxCacheAgeTicks)
                {
                    lastClearCacheOperationTicks = currenttime;
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
