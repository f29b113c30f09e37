/*
 * Entry point: it enlarges the regex cache, tunes the thread pool with the processor count capped
 * at 32, then builds and runs the host.
 */
using System;
using System.Runtime;
using System.Text.RegularExpressions;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Host;

namespace TelnoVik.Talk.SipAdapter;

class Program
{
    static void Main(string[] args)
    {
        Regex.CacheSize = 1000;
        ThreadPoolUtility.Setup(6, 1, Math.Min(32, Environment.ProcessorCount), 5);
        new SipAdapterServiceHost(args).Build().Run();
    }
}
