/*
 * Cluster provider that builds a new fixed list of three URIs on every GetCluster call, with no
 * lookup.
 */
using System;
using System.Collections.Generic;
using Vostok.Clusterclient.Core.Topology;

namespace Portal.Common
{
    internal class FakeClusterProvider : IClusterProvider
    {
        public IList<Uri> GetCluster()
        {
            return new[] {new Uri(""), new Uri(""), new Uri("") };
        }
    }
}
