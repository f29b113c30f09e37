/*
 * Thread-safe integer counter; Increment and Decrement use Interlocked and return the updated
 * value.
 */
using System.Threading;

namespace TelnoVik.Talk.Throttling
{
    public class Counter
    {
        public int Count => _count;

        public int Increment() => Interlocked.Increment(ref _count);

        public int Decrement() => Interlocked.Decrement(ref _count);
        
        private int _count;
    }
}
