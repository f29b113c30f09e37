/*
 * Turns Heracles request objects into POST requests with a JSON Content-Type and no session id,
 * using a RequestBuilderFactory that holds the auth provider. HeraclesClient calls it once per
 * operation and sends the returned Request.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Heracles.Entities;
using Portal.DataModel.Heracles.Requests;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Heracles.Requests
{
    internal class HeraclesInfoFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public HeraclesInfoFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request CheckStatus(CertificatesRequest certificatesRequest, bool withForceUpdate)
        {
            // userId and withForceUpdate go into the query string, while the same
            // CertificatesRequest object is also set as the body.
            var builder = builderFactory.CreateRequestBuilderWithoutSessionId(HttpMethods.Post, HeraclesPaths.CheckStatus)
                .AppendToQuery("userId", certificatesRequest.userId)
                .AppendToQuery("withForceUpdate", withForceUpdate)
                .SetHeaderIfNotNullOrEmpty("Content-Type", ContentTypeNames.Json)
                .SetBody(certificatesRequest);
            
            return builder.Build();
        }
        
        public Request GetBill(BillRequest billRequest)
        {
            // The path is BillsPath plus the bill id plus /update, so a BillId that formats as 42
            // gives heracles/v1/bills/42/update. billRequest.bill must be non-null because its
            // BillId is read here, and only that bill, not the wrapper, is sent as the body.
            var builder = builderFactory.CreateRequestBuilderWithoutSessionId(HttpMethods.Post, $"{HeraclesPaths.BillsPath}{billRequest.bill.BillId}/update")
                .SetHeaderIfNotNullOrEmpty("Content-Type", ContentTypeNames.Json)
                .SetBody(billRequest.bill);
            
            return builder.Build();
        }
    }
}
