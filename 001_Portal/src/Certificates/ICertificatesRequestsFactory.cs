/*
 * Declares how certificate calls become Vostok cluster-client Request objects. Each method takes
 * one certificate request type and an optional sessionId and returns a Request. None has a timeout
 * parameter, so the timeout is set by whoever sends the Request.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Kontur.Rest.Filter;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Events;
using Portal.Common;
using Portal.Requisites;
using Vostok.Clusterclient.Core.Model;


namespace Portal.Certificates
{
    public interface ICertificatesRequestsFactory
    {
        Request RegisterRequest(RegisterRequest request, string sessionId = null);
        Request BatchRegisterRequest(BatchRegisterRequest request, string sessionId = null);
        Request UpdateRequest(UpdateRequest request, string sessionId = null);
        Request GetRequest(GetRequest getRequest, string sessionId = null);
        Request BatchGetRequest(BatchGetRequest getRequest, string sessionId = null);
        Request SearchRequest(SearchRequest searchRequest, string sessionId = null);
    }
}
