/*
 * Counts calls and, on the first call made after more than one second has elapsed, reports the
 * counter name and count through OnSecond, then resets. The count includes that triggering call.
 * If no calls arrive, nothing is reported.
 */
using System;
using System.Diagnostics;

namespace TelnoVik.Talk.ConferenceTools.Tools;

public class RequestCounter
{
    private readonly string _counterName;
    private int _calls;

    private readonly Stopwatch _sw;

    public Action<string, int>? OnSecond;

    public RequestCounter(string counterName)
    {
        _counterName = counterName;
        _calls = 0;
        _sw = new Stopwatch();
        _sw.Start();
    }

    public void Request()
    {
        _calls++;
        if (_sw.ElapsedMilliseconds > 1000)
        {
            _sw.Stop();
            OnSecond?.Invoke(_counterName, _calls);
            _calls = 0;
            _sw.Restart();
        }
    }
}
