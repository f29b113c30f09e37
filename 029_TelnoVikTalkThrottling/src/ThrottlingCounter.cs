/*
 * Tracks per-key counts of active operations: CreateProgression increments the key's Counter and
 * returns a token whose Dispose decrements it, and GetStat reads the value, 0 for unseen keys.
 * Counters stay in the dictionary once created.
 */
using System;
using System.Collections.Concurrent;

namespace TelnoVik.Talk.Throttling
{
    public class ThrottlingCounter
    {
        public IDisposable CreateProgression(string key)
        {
            var counter = _counters.GetOrAdd(key, new Counter());
            return new ProgressionToken(counter);
        }

        public int GetStat(string key)
        {
            if (_counters.TryGetValue(key, out var counter))
                return counter.Count;
            return 0;
        }

        private ConcurrentDictionary<string, Counter> _counters = new ConcurrentDictionary<string, Counter>();
        
        private class ProgressionToken : IDisposable
        {
            public ProgressionToken(Counter counter)
            {
                _counter = counter;
                counter.Increment();
            }

            public void Dispose()
            {
                _counter.Decrement();
            }

            private readonly Counter _counter;
        }
    }
}
