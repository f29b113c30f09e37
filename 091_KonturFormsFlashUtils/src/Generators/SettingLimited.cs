/*
 * Holds a value that may be set only a limited number of times, counting each set and throwing
 * once the limit is reached; reads are unlimited.
 */
using System;

namespace Kontur.Forms.Flash.Utils.Generators
{
    public class SettingLimited<T>
    {
        private readonly int limit;
        private T value;
        private int count;

        public SettingLimited(int limit)
        {
            count = 0;
            value = default;
            this.limit = limit;
        }

        public SettingLimited(T value, int limit)
        {
            // The value given here counts as one set, so with a limit of 1 it can never be
            // changed.
            count = 1;
            this.value = value;
            this.limit = limit;
        }

        public T Value
        {
            get => value;
            set
            {
                // With Once(), the first set brings count to 1 and a second set throws.
                if (count >= limit)
                    throw new InvalidOperationException($"Cant set value because setting limit are reached ({limit})");

                ++count;
                this.value = value;
            }
        }

        public static SettingLimited<T> Once()
            => new SettingLimited<T>(1);
    }
}
