/*
 * Collects streamed container stats samples and cancels its own linked token once the requested
 * number has arrived, which stops a stats stream that uses that token. Cancelling the caller's
 * token cancels it too.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Docker.DotNet.Models;

namespace TelnoVik.Talk.Broadcasting.Executors.Docker
{
    internal class StatsProgress : IProgress<ContainerStatsResponse>, IDisposable
    {
        public StatsProgress(int resultsCount, CancellationToken token)
        {
            _resultsCount = resultsCount;
            _cts = CancellationTokenSource.CreateLinkedTokenSource(token);
        }

        public CancellationToken CancellationToken => _cts.Token;

        public void Report(ContainerStatsResponse value)
        {
            _results.Add(value);
            // With resultsCount 3, the third report cancels; a count of zero or less cancels on
            // the first report.
            if (_results.Count < _resultsCount)
                return;
            _cts.Cancel();
        }

        public ContainerStatsResponse[] GetStats() => _results.ToArray();

        public void Dispose()
        {
            _cts.Dispose();
        }

        private readonly int _resultsCount;
        private readonly List<ContainerStatsResponse> _results = [];
        private readonly CancellationTokenSource _cts;
    }
}
