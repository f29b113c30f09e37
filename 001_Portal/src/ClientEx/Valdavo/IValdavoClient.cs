/*
 * Declares a single call: GetExternalTopologyUris takes a uri string and yields a string-to-string
 * dictionary, with an optional nullable timeout and no sessionId.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Ordering;
using Vostok.Clusterclient.Core.Ordering.Storage;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;


namespace Portal.ClientEx.Valdavo
{
    public interface IValdavoClient
    {
        Task<OperationResult<Dictionary<string, string>>> GetExternalTopologyUris(string uri, TimeSpan? timeout = null);
    }
}
