// Stand-in for Vostok.Commons.Threading (not served by any registry): a thread-safe boolean flag.
using System.Threading;

namespace Vostok.Commons.Threading
{
    public class AtomicBoolean
    {
        private const int True = 1;
        private const int False = 0;

        private int value;

        public AtomicBoolean(bool initialValue)
        {
            value = initialValue ? True : False;
        }

        public bool Value
        {
            get => Volatile.Read(ref value) == True;
            set => Interlocked.Exchange(ref this.value, value ? True : False);
        }

        /// <summary>Sets the flag and returns true only for the caller that changed it from false.</summary>
        public bool TrySetTrue() => Interlocked.CompareExchange(ref value, True, False) == False;

        public bool TrySetFalse() => Interlocked.CompareExchange(ref value, False, True) == True;

        public static implicit operator bool(AtomicBoolean atomicBoolean) => atomicBoolean.Value;

        public override string ToString() => Value.ToString();
    }
}
