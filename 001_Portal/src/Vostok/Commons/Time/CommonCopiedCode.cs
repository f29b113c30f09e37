/*
 * Provides small TimeSpan helpers that work on the tick count: scaling by a double, absolute
 * value, two- and three-way minimum and maximum, clamping to a range, and cutting a value down by
 * the smaller of an absolute and a relative amount. Clamp and Cut are built on Min, Max and
 * Multiply. The second namespace declares internal JetBrains-style marker attributes that hold no
 * state and change no behaviour.
 */
using System;

namespace Vostok.Commons.Time
{
    internal static class TimeSpanArithmetics
    {
        /// <summary>
        /// The product is cast to long, which drops the fraction toward zero: 10 ticks × 0.25 = 2.5
        /// becomes 2 ticks, and Divide truncates the same way.
        /// </summary>
        public static TimeSpan Multiply(this TimeSpan time, double multiplier)
        {
            return TimeSpan.FromTicks((long) (time.Ticks*multiplier));
        }

        public static TimeSpan Divide(this TimeSpan time, double divisor)
        {
            return TimeSpan.FromTicks((long)(time.Ticks / divisor));
        }

        public static TimeSpan Abs(this TimeSpan time)
        {
            // Negate throws OverflowException for TimeSpan.MinValue, which has no positive
            // counterpart.
            if (time.Ticks < 0)
                return time.Negate();
            return time;
        }

        public static TimeSpan Min(TimeSpan time1, TimeSpan time2)
        {
            // On a tie the first argument is returned, and Max behaves the same way.
            return time1 <= time2 ? time1 : time2;
        }

        public static TimeSpan Min(TimeSpan time1, TimeSpan time2, TimeSpan time3)
        {
            return Min(time1, Min(time2, time3));
        }

        public static TimeSpan Max(TimeSpan time1, TimeSpan time2)
        {
            return time1 >= time2 ? time1 : time2;
        }

        public static TimeSpan Max(TimeSpan time1, TimeSpan time2, TimeSpan time3)
        {
            return Max(time1, Max(time2, time3));
        }

        public static TimeSpan Clamp(this TimeSpan time, TimeSpan min, TimeSpan max)
        {
            // Example: 5 s clamped to [1 s, 3 s] gives Min(5 s, 3 s) = 3 s, then Max(3 s, 1 s) = 3
            // s; 0 s gives Max(0 s, 1 s) = 1 s.
            if (min > max)
                throw new ArgumentException(string.Format("Expected min <= max, but actually min = {0}, max = {1}.", min, max));
            return Max(Min(time, max), min);
        }

        public static TimeSpan Cut(this TimeSpan baseValue, TimeSpan absoluteValueToCut, double relativeValueToCut)
        {
            // Removes the smaller of the two amounts: base 10 s, absolute 2 s and relative 0.5
            // give Min(2 s, 5 s) = 2 s and a result of 8 s; with relative 0.1 it is Min(2 s, 1 s)
            // = 1 s and a result of 9 s.
            return baseValue - Min(absoluteValueToCut, baseValue.Multiply(relativeValueToCut));
        }
    }
}

namespace JetBrains.Annotations
{
    /// <summary>
    /// Markers only: each attribute here has just an empty constructor, and AttributeUsage limits
    /// where it may be placed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event |
                AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
    internal sealed class NotNullAttribute : Attribute
    {
        public NotNullAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                AttributeTargets.Delegate | AttributeTargets.Field)]
    internal sealed class ItemNotNullAttribute : Attribute
    {
        public ItemNotNullAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                AttributeTargets.Delegate | AttributeTargets.Field| AttributeTargets.Event |
                AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
    internal sealed class CanBeNullAttribute : Attribute
    {
        public CanBeNullAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                AttributeTargets.Delegate | AttributeTargets.Field)]
    internal sealed class ItemCanBeNullAttribute : Attribute
    {
        public ItemCanBeNullAttribute() { }
    }
}
